/*
 * Makes the object shake using sine waves. OnEnable starts a coroutine that ticks about fps times
 * a second. While quakeEnable is set, each tick moves the local Y position up and down and sets
 * the local rotation from two sine angles, one about Z and one about X. Start seeds the three
 * phases at random and turns shaking on. QuakeEnable resets the clock before resuming. Both
 * QuakeDisable coroutines stop the shaking and zero the rotation 0.1 s later; QuakeDisableEx also
 * removes the component.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class RocketQuake : MonoBehaviour
{
	public float quakeSpeed = 5;
	public int fps = 30;
	public float positionRatio = 0.03f;
	public float rotateRatio = 10f;
	public float rotateRatio2 = 50f;

	private float dTime;
	private float oldTime;
	private float poffs;
	private float roffs;
	private float r2offs;
	private float oldpoffset = 0f;

	[SerializeField]
	public bool quakeEnable = false;
	
	public void Start()
	{
		oldTime = Time.time;
		
		poffs = UnityEngine.Random.value * 100 * quakeSpeed;
		roffs = UnityEngine.Random.value * 66 * quakeSpeed;
		r2offs = UnityEngine.Random.value * 33 * quakeSpeed;

		quakeEnable = true;
	}

	public void QuakeEnable()
	{
		// Resetting oldTime makes the first tick after a pause advance the phases by a single tick
		// rather than by the whole time spent paused.
		oldTime = Time.time;
		quakeEnable = true;
	}

	public IEnumerator QuakeDisable()
	{
		quakeEnable = false;
		yield return new WaitForSeconds(0.1f);
		transform.rotation = Quaternion.Euler(0, 0, 0); 
			
		yield break;
	}

	public IEnumerator QuakeDisableEx()
	{
		quakeEnable = false;
		yield return new WaitForSeconds(0.1f);
		transform.rotation = Quaternion.Euler(0, 0, 0); 
		Destroy(this);
		yield break;
	}

	public void OnDisable()
	{
		StopCoroutine("Quake");
	}

	public void OnEnable()
	{
		dTime = 1.0f / fps;
		StartCoroutine("Quake");
	}

	public IEnumerator Quake()
	{
		while(true)
		{
			float time = Time.time;
			float tt = time + dTime;

			if (quakeEnable)
			{
				float rotspeed = (time - oldTime) * quakeSpeed;
				
				poffs += rotspeed * 2;
				float pangle = Mathf.Sin(poffs) * positionRatio;
				// Only the change since the last tick (pangle - oldpoffset) is added, so y moves
				// within about ±positionRatio of its base while keeping any other change made to
				// y.
				float  py = transform.localPosition.y + (pangle - oldpoffset);
				Vector3 posYD = transform.localPosition;
				posYD.y = py;
				transform.localPosition = posYD; 
				oldpoffset = pangle;
				
				roffs += rotspeed;
				float angleZ = Mathf.Sin(roffs)*rotateRatio;
				Quaternion rotZ = Quaternion.Euler(0,0,angleZ);
				
				r2offs += rotspeed;
				float angleU = Mathf.Sin(r2offs)*rotateRatio2;
				Quaternion rotU = Quaternion.Euler(angleU, 0, 0);
				
				transform.localRotation = Quaternion.Euler(0,0,0)*rotZ*rotU;
				
				oldTime = time;
			}

			// With fps 30, dTime is about 0.033 s, so each pass waits out the rest of that slot.
			float ttime = tt - Time.time;
			
			if (ttime > 0)
				yield return new WaitForSeconds(ttime);
			else 
				yield return null; 
		}
	}

	public void Main()
	{
	}
}
