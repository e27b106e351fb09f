/*
 * Plays a short strike effect: scales the object to (1, 1, 1) over 0.2 seconds, fades it out over
 * 0.5 seconds, and destroys it 0.7 seconds after the fade begins.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using Boo.Lang;

[System.Serializable]
public class VerticalLightning : MonoBehaviour
{
	public VerticalLightning()
	{
	}

	public IEnumerator Start()
	{
		iTween.scaleTo(this.gameObject, new Hash {{"time", 0.2f}, {"scale", new Vector3(1f, 1f, 1f)}});
		yield return new WaitForSeconds(0.2f);
		iTween.fadeTo(this.gameObject, new Hash {{"time", 0.5f}, {"alpha", 0f}});
		UnityEngine.Object.Destroy(this.gameObject, 0.7f);
	}

	public void Main()
	{
	}
}
