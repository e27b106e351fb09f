/*
 * After an optional delay, shows the renderer and raises its material's _Color alpha from 0 in 100
 * steps about 0.01 seconds apart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable()]
public class SimpleShower : MonoBehaviour
{
    public float delay;
	public SimpleShower ()
    {
        delay = 0;
    }

    //------------------------------------------------
    public IEnumerator Start ()
    {
        yield return new WaitForSeconds(delay);
		StartCoroutine (SimpleShow ());
    }

    //------------------------------------------------
    public IEnumerator SimpleShow ()
    {
        var f = gameObject.renderer;
        f.enabled = true;
		Color color = f.material.GetColor ("_Color");
		// Alpha only reaches 0.99 inside the loop, so the assignment after the loop is what sets
		// full opacity.
		for (int i = 0; i < 100; i++) {
			color.a = i * .01f;
			f.material.SetColor ("_Color", color);
			yield return  new WaitForSeconds (.01f);
		}
		color.a = 1;
		f.material.SetColor ("_Color", color);
		yield break;
    }

    // Required by UnityScript converter
    public void Main ()
    {
    }
}
