/*
 * On a click of an active button, marks buttons busy, plays the click sound and asks the
 * application to quit.
 */
using System;
using UnityEngine;

[Serializable]
public class Button_QuitYes : MonoBehaviour
{
	public void Start ()
	{
	}
	
	public void OnMouseDown ()
	{
		if (Interface.CheckActive (gameObject)) {
			GlSingleton.I().Set ("ButtonsBusy", true);
			((SoundUtils)GlSingleton.I().Get ("SoundUtils")).PlaySound (gameObject, "ButtonClickSound");
			Application.Quit ();
		}
	}
	
	public void Main ()
	{
	}

	public Button_QuitYes()
	{
	}
}
