/*
 * Spins the object around its X axis in a coroutine that ticks about fps times a second while the
 * component is enabled. Turning starts only once Start has set the clock and the iDo flag.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class RocketRotate : MonoBehaviour
{
    public int fps=30;
    public float angleRotate = 8.0f;

    private float ang;
    private float dTime;
    private float oldTime;
    private bool iDo = false;
	
	public void Start()
	{
		ang = angleRotate * fps;
		oldTime = Time.time;
        iDo = true;
	}

	public void OnDisable()
	{
		StopCoroutine("DoRotate");
    }
	public void OnEnable()
	{
		dTime = 1.0f / fps;
		StartCoroutine("DoRotate");
	}

	public IEnumerator DoRotate()
	{
		while(true)
		{
			float time = Time.time;
			float tt = time + dTime;

            if (iDo)
            {
                // Degrees per tick scale with elapsed time: with the defaults, 8 * 30 = 240
                // degrees per second, about 8 degrees per 1/30 s tick.
                transform.Rotate(ang * (time - oldTime), 0, 0);
                oldTime = time;
            }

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
