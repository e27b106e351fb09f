/*
 * Briefly wobbles the camera by skewing its projection matrix and then restores it. Start saves
 * the matrix and viewport and runs DoWay for wayTime seconds. It then stops DoWay, puts both
 * values back and removes this component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class CameraWay : MonoBehaviour
{
	
	public float wayTime = 0.5f;
	public int fps = 30;
	private float dTime = default(float);
	private Matrix4x4 originalProjection = default(Matrix4x4);
	private Rect originalCamRect = default(Rect);
	private Camera cam;
	
	public IEnumerator Start ()
	{
		cam  = ((Camera)(GlSingleton.I().Get("Camera")));
		originalProjection = cam.projectionMatrix;
		originalCamRect  = cam.rect;
		dTime  = 1f / fps;
		StartCoroutine("DoWay");
		
		yield return new WaitForSeconds(wayTime);
		
		StopCoroutine("DoWay");
		cam.projectionMatrix  = originalProjection;
		cam.rect  = originalCamRect;
		UnityEngine.Object.Destroy(this);
	}
	
	public IEnumerator DoWay ()
	{
		while (true) 
		{
			float nextTime = Time.time + dTime;
			// The matrix is rebuilt from the saved one on each tick, so the offsets never
			// accumulate. The sine adds at most ±0.005 to each of the two skew terms.
			Matrix4x4	matrix = originalProjection;
			matrix.m01 = matrix.m01 + Mathf.Sin(Time.time * 80) * 0.005f;
			matrix.m10 = matrix.m10 + Mathf.Sin(Time.time * 80) * 0.005f;
			cam.projectionMatrix = matrix;
			float wait = nextTime - Time.time;
			if (wait > 0f) 
			{
				yield return new WaitForSeconds(wait);
			}
			else 
			{
				yield return null;
			}
		}
	}
	
	public void Main ()
	{
	}
	
}
