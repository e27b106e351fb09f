/*
 * Gives a piece a continuous wobble in height, z rotation and scale, each driven by a sine of its
 * own randomly phased offset. The Quake coroutine, started in OnEnable and run about fps times per
 * second, applies only the change in each sine since the last step. That way the motion adds to
 * whatever else moves the transform. Start records the rotation and scale that OnDisable and
 * QuakeDisable restore.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class PieceQuake : MonoBehaviour
{
	public float quakeSpeed = 2.0f;//\ubd80\ub4dc\ub7ec\uc6b4 \uc815\ub3c4
	public int fps = 30;
	float dTime;
	public float positionRatio = 0.015f;//\uc704\uce58\uc774\ub3d9
	public float rotateRatio = 3.0f;
	public float scaleRatio = 0.01f;//\ud06c\uae30
	public bool quakeEnable = false;
	public bool scaled = false;
		
	float oldTime;
	float poffs;
	float roffs;
	float soffs;
	float oldpoffset = 0.0f;
	float oldsoffset = 0.0f;
	float oldroffset = 0.0f;
	
	Quaternion startRotation;
	Vector3 startScale;

	public void Start()
	{
		// Random starting phases keep neighbouring pieces from moving in step.
		poffs = Random.value * 100 * quakeSpeed; 
		roffs = Random.value * 66 * quakeSpeed; 
		soffs = Random.value * 33 * quakeSpeed; 

		startRotation = transform.rotation;
		startScale = transform.localScale;
		
		oldTime = Time.time;
		
		quakeEnable = true;

	}

	public IEnumerator QuakeEnable()
	{
		// A random delay of up to 0.05 s staggers the pieces. Resetting oldTime keeps the paused
		// time out of the next dt.
		yield return new WaitForSeconds(Random.value * 0.05f);
		oldTime = Time.time;
		quakeEnable = true;
	}

	public IEnumerator QuakeDisable()
	{
		yield return new WaitForSeconds(Random.value * 0.05f);
		
		quakeEnable = false;
		yield return new WaitForSeconds(0.1f);
		
		transform.rotation = startRotation;
		transform.localScale = startScale;
	}
	public void OnDisable()
	{	
		StopCoroutine("Quake");
		
		transform.rotation = startRotation;
		transform.localScale = startScale;
	}
	public void OnEnable()
	{
		dTime = 1.0f / fps;
		StartCoroutine("Quake");

	}

	public void ScaleUp()
	{
		if(!scaled) 
		{
			scaled = true;
			transform.localScale = startScale * 1.1f;
		}
	}
	public void ScaleDown()
	{
		if(scaled)
		{
			scaled = false;
			transform.localScale = startScale;
		}
	}
	public IEnumerator Quake()
	{
		float time;
		float dt;
		float goTime;
		float waitTime;
		float tmpVal;

		while(true)
		{
			time = Time.time;
			goTime = time + dTime;
			if(quakeEnable)
			{
				// Elapsed time scaled by quakeSpeed advances each phase, so the rate holds
				// regardless of the step interval.
				dt = (time - oldTime) * quakeSpeed;
				
				poffs += dt;
				// Only the difference from the previous value is applied, which keeps y within
				// ±positionRatio of its base, e.g. ±0.015 by default.
				tmpVal = Mathf.Sin(poffs) * positionRatio;
				{float newY=transform.localPosition.y + (tmpVal - oldpoffset);
				Vector3 localPos=transform.localPosition;
				localPos.y=newY;
				transform.localPosition=localPos;};

				oldpoffset = tmpVal;						
				
				roffs += dt;
				tmpVal = Mathf.Sin(roffs) * rotateRatio;
				transform.Rotate(0, 0, tmpVal - oldroffset);
				oldroffset = tmpVal;
				
				soffs += dt;
				tmpVal = Mathf.Sin(soffs) * scaleRatio;
				transform.localScale = transform.localScale + Vector3.one * (tmpVal - oldsoffset);
				oldsoffset = tmpVal;
				
				oldTime = time;//이전시간을 값을 따로 지정하지 않으면 전체 처리시간이 늘어날수록 quake속도가 느려지는걸 볼 수 있다
			}
			waitTime = goTime - Time.time;
                       
			if(waitTime > 0) yield return new WaitForSeconds(waitTime);
			else yield return null;
		}
	}
	public void Main()
	{
	}
}
