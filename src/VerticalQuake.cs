/*
 * Bobs the object's local y along a sine wave, stepped by the Quake coroutine about fps times per
 * second while the component is enabled. Each step adds only the change in offset since the last
 * step, so other changes to y are kept. QuakeEnable and QuakeDisable pause and resume the motion,
 * and QuakeDisableEx also destroys the component.
 */
using System;

[System.Serializable]
public class VerticalQuake : UnityEngine.MonoBehaviour
{
	public float quakeSpeed;
	public int fps = 30;
	public float positionRatio = 0.03f;
	private float dTime;
	private float oldTime;
	private float poffs;
	private float oldpoffset = 0f;
	public bool quakeEnable;
	
	public VerticalQuake()
	{
		quakeSpeed = 5f;
		quakeEnable = false;
	}
	
	public void Start()
	{
		oldTime = UnityEngine.Time.time;
		poffs = UnityEngine.Random.value * 84 * quakeSpeed;
		quakeEnable = true;
	}
	
	public void QuakeEnable()
	{
		// Resetting oldTime stops paused time from counting as a jump in phase.
		oldTime = UnityEngine.Time.time;
		quakeEnable = true;
	}
	
	public void QuakeDisable()
	{
		quakeEnable = false;
	}
	
	public System.Collections.IEnumerator QuakeDisableEx()
	{
		quakeEnable = false;
		yield return new UnityEngine.WaitForSeconds(0.1f);
		UnityEngine.Object.Destroy(this);
	}

	public void OnDisable()
	{
		StopCoroutine("Quake");
	}
	
	public void OnEnable()
	{
		// fps 30 gives a step of about 0.033 s.
		dTime = 1f / fps;
		StartCoroutine("Quake");
	}
	
	public System.Collections.IEnumerator Quake()
	{
		while (true)
		{
			float now = UnityEngine.Time.time;
			float nextTime = now + dTime;
			if (quakeEnable)
			{
				float delta = (now - oldTime) * quakeSpeed;
				// The phase advances by 2·quakeSpeed radians per second: quakeSpeed 5 gives 10
				// rad/s, a period of about 0.63 s with amplitude positionRatio.
				poffs = poffs + delta * 2f;
				float offset = UnityEngine.Mathf.Sin(poffs) * positionRatio;
				float newY = transform.localPosition.y + (offset - oldpoffset);
				UnityEngine.Vector3 position = transform.localPosition;
				position.y = newY;
				transform.localPosition = position;
				oldpoffset = offset;
				oldTime = now;
			}
			// When a step overruns its slot, it waits one frame instead.
			float wait = nextTime - UnityEngine.Time.time;
			if (wait > 0)
			{
				yield return new UnityEngine.WaitForSeconds(wait);
			}
			else
			{
				yield return null;
			}
		}
	}
	
	public void Main()
	{
	}
}
