/*
 * Wobbles this object around its starting rotation and scale with two sine waves, applied from a
 * coroutine that ticks about fps times per second. OnEnable computes the tick length and starts
 * Quake, Start records the rest pose and turns the effect on, and the QuakeEnable and QuakeDisable
 * coroutines switch it after a random delay of up to 0.05 s. Each tick applies only the change in
 * each sine offset since the previous tick, so the object swings around its rest pose instead of
 * drifting.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

[System.Serializable]
public class ArtifactQuake : MonoBehaviour {
	public int fps = 30;
	public float scaleSpeed = 3;	// controls speed of animation
	public float rotateSpeed = 2;	// controls speed of animation
	public float rotateRatio = 2;	// controls amount of rotation [-2°...+2°]
	public float scaleRatio = 0.02f;	// controls amount of scaling [-2%...+2%]
	public bool quakeEnable = false;
	
	private float dTime;
	private float oldTime;
	private float roffs;
	private float soffs;
	private float oldsoffset = 0f;
	private float oldroffset = 0f;
	private Quaternion startRotation;
	private Vector3 startScale;
	
	public void Start()
	{
		roffs = 0;
		soffs = 0;
		startRotation = transform.rotation;
		startScale = transform.localScale;
		oldTime = Time.time;
		quakeEnable = true;
	}
	
	public IEnumerator QuakeEnable() {		
		yield return new WaitForSeconds (Random.value * 0.05f);
		oldTime = Time.time;
		quakeEnable = true;
	}
	
	public IEnumerator QuakeDisable() {		
		yield return new WaitForSeconds (Random.value * 0.05f);
		quakeEnable = false;
		yield return new WaitForSeconds (0.1f);  //задержка интерполяции анимации
		transform.rotation = startRotation;
		transform.localScale = startScale;
	}

	public void OnDisable() {
		StopCoroutine("Quake");
		transform.rotation = startRotation;
		transform.localScale = startScale;
	}
	
	public void OnEnable() {
		dTime = 1.0f / (float)fps;
		StartCoroutine("Quake");
	}
		
	public IEnumerator Quake() {
		while (true) {
			float targetTime = Time.time;
			float endTime = targetTime + dTime;
	
			if (quakeEnable) {
			
				// Phase grows with real elapsed time, so with rotateSpeed 2 one full cycle (2π)
				// takes about 3.14 s whatever the tick rate.
				float delta = (targetTime-oldTime) * rotateSpeed;
				roffs += delta;
				float offset = Mathf.Sin (roffs)*rotateRatio;
				// Rotating by the difference keeps the total added angle equal to sin(roffs) times
				// rotateRatio, so it stays within ±rotateRatio degrees.
				transform.Rotate(0,0,offset-oldroffset);
				oldroffset = offset;
				
				delta = (targetTime-oldTime) * scaleSpeed;
				soffs += delta;
				offset = Mathf.Sin (soffs)*scaleRatio;
				transform.localScale += Vector3.one * (offset-oldsoffset);
				oldsoffset = offset;			

				oldTime = targetTime;
			}

			// Sleeps for what is left of the tick, or yields one frame if the work took the whole
			// tick.
			float remains = endTime - Time.time;
			if (remains > 0) {
				yield return new WaitForSeconds(remains);
			}
			else {
				yield return null;
			}
		}
	}

}
