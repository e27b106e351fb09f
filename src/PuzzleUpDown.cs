/*
 * Bobs the object up and down every frame by a sine of a randomly phased offset. Only the change
 * since the previous frame is applied, so y stays within ±positionRatio of its base.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class PuzzleUpDown : MonoBehaviour
{
	public float quakeSpeed = 3.0f;//부드러운 정도	
	public float positionRatio = 0.03f;

	float oldTime;
	float poffs;
	float oldpoffset = 0.0f;

	public void Start()
	{
		oldTime = Time.time;	
		poffs = Random.value * 100 * quakeSpeed; 
	}
	public void Update()
	{
		float time;
		float dt;
		float tmpVal;
		
		time = Time.time;
		dt = (time - oldTime) * quakeSpeed;
				
		poffs += dt;
		tmpVal = Mathf.Sin(poffs) * positionRatio;
		{float newY=transform.localPosition.y + (tmpVal - oldpoffset);
		Vector3 localPos=transform.localPosition;
		localPos.y=newY;
		transform.localPosition=localPos;};
	
		oldpoffset = tmpVal;	
				
		oldTime = time;
	}
	public void Main()
	{
	}
}
