/*
 * Makes the object wobble: its local y follows a sine wave and it turns about its y axis, both
 * driven by the same phase. Quake runs by name; OnEnable starts it and OnDisable stops it, and
 * each step is paced to about 1/fps seconds. The quakeEnable flag pauses or resumes the motion
 * without stopping the loop. QuakeDisable clears the flag and puts back the rotation saved in
 * Start after 0.1 s, and QuakeDisableEx then also removes the component. The position stays
 * wherever the bob left it.
 */
using UnityEngine;
using System.Collections;
using System;


[Serializable]
public class MassQuake : MonoBehaviour
{
	public float quakeSpeed = 10;
	public int fps = 30;
	public float positionRatio = 0.02f;
	public float rotateRatio = 30.0f;
	
	private float dTime;
	
	private float oldTime;
	private float poffs;
	private float oldpoffset = 0.0f;
	private Quaternion startRotation;
	
	public bool quakeEnable = false;

	//-------------------------------------------------------------------------------------
	
	public void Start()
	{
		// Random starting phase, from 0 up to 1000 with the default speed, so instances do not bob
		// in step.
		poffs = UnityEngine.Random.value * 100 * quakeSpeed;
		startRotation = transform.rotation;
		oldTime = Time.time;
		quakeEnable = true;
	}
	
	//-------------------------------------------------------------------------------------
	
	public void QuakeEnable()
	{
		// Resetting oldTime keeps the paused time from being added as one big phase jump.
		oldTime = Time.time;
		quakeEnable = true;
	}
	
	//-------------------------------------------------------------------------------------
	
	public IEnumerator QuakeDisable()
	{
		quakeEnable = false;
		yield return new WaitForSeconds(0.1f);
		transform.rotation = startRotation;
		yield break;
	}
	
	//-------------------------------------------------------------------------------------
	
	public IEnumerator QuakeDisableEx()
	{
		quakeEnable = false;
		yield return new WaitForSeconds(0.1f);
		transform.rotation = startRotation;
		UnityEngine.Object.Destroy(this);
		yield break;
	}
	
	//-------------------------------------------------------------------------------------

	public void OnDisable()
	{
		StopCoroutine("Quake");
	}
	
	//-------------------------------------------------------------------------------------
	
	public void OnEnable()
	{
		dTime = 1.0f / fps;
		oldTime = Time.time;
		StartCoroutine("Quake");
	}

	//-------------------------------------------------------------------------------------
	
	public IEnumerator Quake()
	{
		float finishTime;
		float timeDelta;
		float deltaTime = 0;
		float xoffs;
		float difTime;
		
		while(true)
		{
			finishTime = Time.time;
			timeDelta = finishTime + dTime;
				
			if(quakeEnable)
			{
				// The phase advances by elapsed time times quakeSpeed: 0.033 s × 10 = 0.33
				// radians.
				deltaTime = (finishTime - oldTime) * quakeSpeed;
				poffs += deltaTime;
				xoffs = Mathf.Sin(poffs) * positionRatio;
				
				Vector3 vl;
				
				float f;
				vl = transform.localPosition;
				// Only the change from the last offset is applied, so y stays within
				// ±positionRatio of its base, and other moves of y are kept.
				float tf = xoffs - oldpoffset;
				vl.y = f = transform.localPosition.y + tf;
				transform.localPosition = vl;
				
				oldpoffset = xoffs;
				
				// The turn follows the phase step: 30 × 0.33 is about 10 degrees.
				transform.Rotate(0, rotateRatio * deltaTime, 0);
				
				oldTime = finishTime;
			}
			
			difTime = timeDelta - Time.time;
			if(difTime > 0)
				yield return new WaitForSeconds(difTime);
			else
				yield return null;
		}
	}

	//-------------------------------------------------------------------------------------

	public void Main()
	{
	}
}
