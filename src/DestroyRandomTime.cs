/*
 * Once added to an object, moves it to z = -1, stops its iTween animations and destroys it after a
 * random delay of 0 to 2 seconds.
 */
using UnityEngine;

[System.Serializable]
public class DestroyRandomTime : MonoBehaviour
{
	//----------------
	public void Start()
	{
		Vector3 position = gameObject.transform.position;
		position.z = -1;
		gameObject.transform.position = position;
		iTween.stop(gameObject);
		Invoke("DestroyNow", Random.value * 2);
	}
	
	//----------------
	public void DestroyNow()
	{
		Destroy(gameObject);
	}
}
