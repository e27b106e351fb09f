/*
 * After an optional delay, grows the object from zero to half size along a square-root curve, in
 * 26 steps about 0.02 seconds apart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable()]
public class SimpleSizer : MonoBehaviour
{
    public float delay;
	public SimpleSizer ()
    {
        delay = 0;
    }

    //------------------------------------------------
    public IEnumerator Start ()
    {
        yield return new WaitForSeconds(delay);
		StartCoroutine (SimpleSize ());
    }

    //------------------------------------------------
    public IEnumerator SimpleSize ()
    {		
		float newSize;
		for (int i = 0; i <= 25; i++) {
			// sqrt(i*0.01) gives 0 at i=0, 0.3 at i=9 and 0.5 at i=25, so the object grows fast at
			// first and slows toward the end.
			newSize = Mathf.Sqrt(i*.01f);
			gameObject.transform.localScale = new Vector3 (newSize, newSize, newSize);
			yield return  new WaitForSeconds (.02f);
		}
		yield break;
    }

    // Required by UnityScript converter
    public void Main ()
    {
    }
}
