/*
 * On start, optionally shakes the object for 1.5 s. Then, over droptime, it spins the object,
 * drops it 8 units, fades and shrinks it, and destroys it a second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class QuakeAndDrop : MonoBehaviour
{
	public bool quake = true;
	public float droptime = 2.0f;
	public IEnumerator Start()
	{
		int vvv;

		if(quake)
		{
			iTween.shake(gameObject, new Hashtable{
				{"time", 1.5f}, 
				{"x", 0.1f}, 
				{"y", 0.1f}
			});
			yield return new WaitForSeconds(1.5f);
		}
		
		// Range with int bounds excludes 2, so this picks 0 or 1, which is mapped to a spin
		// direction of −1 or 1.
		vvv = Random.Range(0, 2);
		if(vvv==0) vvv=-1;
		else vvv=1;
		
		iTween.rotateByWorld(gameObject, new Hashtable{
			{"time", droptime}, 
			{"z", 2 * vvv}, 
			{"transition", "linear"}
		});							
		iTween.moveTo(gameObject, new Hashtable{
			{"time", droptime}, 
			{"position", gameObject.transform.localPosition + new Vector3(0, -8, 0)}, 
			{"transition", "linear"}
		});							
		iTween.fadeTo(gameObject, new Hashtable{
			{"time", droptime}, 
			{"alpha", 0.0f}
		});
		iTween.scaleTo(gameObject, new Hashtable{
			{"time", droptime}, 
			{"scale", new Vector3(0.1f, 0.1f, 0.1f)}, 
			{"transition", "linear"}
		});
		yield return new WaitForSeconds(droptime + 0.1f);
		
		// Pins world z to −1 before the delayed destroy.
		vvv=-1;
		Vector3 vv; 
		vv = (gameObject.transform.position); 
		vv.z = vvv;
		gameObject.transform.position = vv;
		Destroy(gameObject, 1.0f);
	}
	public void Main()
	{
	}
}
