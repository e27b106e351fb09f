/*
 * Moves a snowflake down at dropspeed units per second in its parent's space while it tumbles on
 * all axes. After energy seconds it fades the flake out and destroys it. Start applies a random
 * tilt and fixes the end time, so energy must be set before Start runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable()]
public class SnowParticlesFly : MonoBehaviour
{
    public bool iFly;

    public float dropspeed;

    public float rotspeed;

    public float energy;

    //------------------------------------------------
    private float rxoffs;
	
	private float ryoffs;
	
	private float rzoffs;
	
	private float endtime;
	
	public SnowParticlesFly()
	{
		iFly = true;
		dropspeed = 1.2f;
		rotspeed = 90f;
		energy = 5.5f;
	}

    //------------------------------------------------
	public void Start ()
    {
		// Each axis gets a random starting tilt of 0 to rotspeed degrees.
		rxoffs = (UnityEngine.Random.value*rotspeed);
		ryoffs = (UnityEngine.Random.value*rotspeed);
		rzoffs = (UnityEngine.Random.value*rotspeed);
		transform.Rotate(rxoffs, ryoffs, rzoffs);
		endtime = Time.time+energy;
	}
	
    //------------------------------------------------
	public void Update ()
    {
		
		if (iFly && Time.time >= endtime) 
        {
			// The flag is cleared first so the fade starts only once. The flake keeps falling and
			// turning while it fades.
			iFly = false;
			StartCoroutine (Die ());
		}
		
		Vector3 pos = transform.localPosition;
		pos.y = transform.localPosition.y - dropspeed*Time.deltaTime;
		transform.localPosition = pos;
		var a = rotspeed*Time.deltaTime;
		transform.Rotate(a, a, a);
	}
	
    //------------------------------------------------
	public IEnumerator Die ()
    {
        var flakeObject = gameObject;
        var fadeArgs = new Hashtable();
        fadeArgs.Add("time", 0.5f);
        fadeArgs.Add("alpha", 0);
        iTween.fadeTo(flakeObject, fadeArgs);
        // The wait matches the 0.5 second fade, so the object is removed once it is transparent.
        yield return new WaitForSeconds(0.5f);
		Destroy(gameObject);
	}
	
    // Required by UnityScript converter
    public void Main ()
    {
    }
}
