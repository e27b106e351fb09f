/*
 * Spins the object about its local Z axis from a coroutine that ticks about fps times a second.
 * OnEnable starts the coroutine, Start sets the rate and arms it, and OnDisable stops it.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable()]
public class RotateZ : MonoBehaviour
{
    public int fps;
   
    public float angleRotate;
   
    private float ang;

    private float dTime;

    private float oldTime;
   
    private bool iDo;
   
    public RotateZ ()
    {
        fps = 30;
        angleRotate = 2;
        iDo = false;
    }

    //------------------------------------------------
    public void Start ()
    {
        // angleRotate is in degrees per tick, so ang is in degrees per second: 2 degrees at 30 fps
        // gives 60 degrees per second.
        ang = angleRotate * fps;
        oldTime = Time.time;
        iDo = true;
    }

    //------------------------------------------------
    public void OnDisable ()
    {
		StopCoroutine ("DoRotate");
    }
    
    //------------------------------------------------
    public void OnEnable ()
    {
        dTime = 1.0f / fps;
		StartCoroutine ("DoRotate");
    }

    //------------------------------------------------
    public IEnumerator DoRotate ()
    {
		while (true) {
			var  start = Time.time;
			var  stop = start + dTime;
			if (iDo) {
				// The turn is scaled by the real time since the last tick, so a late tick turns
				// further instead of slowing the spin.
				transform.Rotate (0, 0, ang * (start - oldTime));
			}
			oldTime = start;
			float tExecute = stop - Time.time;
			if (tExecute > 0) {
				yield return new WaitForSeconds (tExecute);
			} else {
				yield return null;
			}
		}
    }
    

    // Required by UnityScript converter
    public void Main ()
    {
    }
}
