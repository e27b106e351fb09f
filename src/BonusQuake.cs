/*
 * Spins this object steadily about z at angleRotate times fps degrees per second, from a coroutine
 * that ticks about fps times per second. Start records the rest rotation and enables the spin.
 * QuakeDisable stops after a random delay of up to 0.05 s, restores the rotation and removes the
 * component. QuakeDisableEx does the same but keeps the component.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

[System.Serializable]
public class BonusQuake : MonoBehaviour {
	public int fps = 30;
	public float angleRotate = 2;
	
	private float ang;
	private float dTime;
	private float oldTime;
	
	private bool quakeEnable = false;
	
	private Quaternion startRotation;
	
	public void Start()
	{
		// With the defaults, 2 times 30 gives 60 degrees per second, or angleRotate degrees per
		// tick at the nominal rate.
		ang = angleRotate*fps;

		startRotation = transform.rotation;
		oldTime = Time.time;
		quakeEnable = true;
	}
	
	public void OnDisable() 
	{
		StopCoroutine("DoRotate");
	}
	
	public void OnEnable() 
	{
		dTime = 1.0f / (float)fps;
		StartCoroutine("DoRotate");
	}
	
	public void QuakeEnable() {
		oldTime = Time.time;
		quakeEnable = true;
	}
	
	public IEnumerator QuakeDisable() {		
		yield return new WaitForSeconds (Random.value*0.05f);
		quakeEnable = false;
		
		yield return new WaitForSeconds (0.1f);
		transform.rotation = startRotation;	
		
		Destroy (this);
	}
	
	public IEnumerator QuakeDisableEx() {		
		yield return new WaitForSeconds (Random.value*0.05f);
		quakeEnable = false;

		yield return new WaitForSeconds (0.1f);
		transform.rotation = startRotation;	
	}

	public IEnumerator DoRotate() {
		while (true)
		{
			float targetTime = Time.time;
			float endTime = targetTime + dTime;
	
			if (quakeEnable) 
			{
				// Scaling by the real elapsed time keeps the speed steady when a tick runs late.
				transform.Rotate(0,0,ang*(targetTime-oldTime));
				oldTime = targetTime;
			}
			
			float remains = endTime - Time.time;
			if (remains > 0) 
			{
				yield return new WaitForSeconds(remains);
			}
			else
			{
				yield return null;
			}
		}
	}
}
