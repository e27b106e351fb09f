/*
 * Fades a set of objects in while the pointer is over this object and fades them out when it
 * leaves. Start ensures an AudioSource and a MeshCollider exist, waits two seconds, then fades
 * every entry in scaleObjects to transparent. A hover starts a fade-in only when the shared
 * "ButtonsBusy" flag is absent or false, and iEnter records that so the exit handler fades out
 * only after a fade-in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Button_OverRelax : MonoBehaviour
{
	/// <summary>
	/// Each entry is cast to GameObject when iterated, so every element must be one.
	/// </summary>
	public UnityScript.Lang.Array scaleObjects;
	private bool iEnter = false;
	
	public IEnumerator Start ()
	{
		AudioSource audioSource = (AudioSource) gameObject.GetComponent ("AudioSource");
		if (!audioSource) {
			audioSource = (AudioSource) gameObject.AddComponent ("AudioSource");
		}
		gameObject.audio.playOnAwake = false;
		MeshCollider meshCollider = (MeshCollider) gameObject.GetComponent ("MeshCollider");
		if (!meshCollider) {
			meshCollider = (MeshCollider) gameObject.AddComponent ("MeshCollider");
		}
		yield return new WaitForSeconds (2f);
		foreach (GameObject your_gameobject in scaleObjects) {
			Hashtable hash = new Boo.Lang.Hash ();
			hash.Add ("time", 0.1f);
			hash.Add ("alpha", 0f);
			iTween.fadeTo (your_gameobject, hash);
		}
	}
	
	public void OnMouseEnter ()
	{
		GlSingleton glSingleton = GlSingleton.I();
		if (!glSingleton.Cont ("ButtonsBusy") || !glSingleton.GetBoolean ("ButtonsBusy")) {
			iEnter = true;
			((SoundUtils)GlSingleton.I().Get ("SoundUtils")).PlaySound (gameObject, "ButtonOverSound");
			foreach (GameObject your_gameobject in scaleObjects) {
				// Stops any tween still running on the object, such as an unfinished fade-out,
				// before the 0.3 second fade to full opacity starts.
				iTween.stop(your_gameobject);
				Hashtable hash = new Boo.Lang.Hash ();
				hash.Add ("time", 0.3f);
				hash.Add ("alpha", 1f);
				iTween.fadeTo (your_gameobject, hash);
			}
		}
	}
	
	public void OnMouseExit ()
	{
		if (iEnter) {
			iEnter = false;
			foreach (GameObject your_gameobject in scaleObjects) {
				Hashtable hash = new Boo.Lang.Hash ();
				hash.Add ("time", 0.3f);
				hash.Add ("alpha", 0f);
				iTween.fadeTo (your_gameobject, hash);
			}
		}
	}
	
	public void Main ()
	{
	}

	public Button_OverRelax()
	{
		scaleObjects = new UnityScript.Lang.Array();
		iEnter = false;
	}
}
