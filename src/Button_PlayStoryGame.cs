/*
 * On a click or the Return or keypad Enter key, when the button is active, marks buttons busy,
 * plays the click sound and starts the story configuration's PlayGame coroutine once gameplay is
 * loaded.
 */
using System;
using UnityEngine;

[Serializable]
public class Button_PlayStoryGame : MonoBehaviour
{
	public void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Return) || Input.GetKeyDown (KeyCode.KeypadEnter)) {
			Action ();
		}
	}
	
	public void OnMouseDown ()
	{
		Action ();
	}
	
	public void Action ()
	{
		// Because the renderer is checked, a hidden button also ignores the Enter key, which
		// Update passes on whenever it is pressed.
		if (gameObject.renderer.enabled && Interface.CheckActive (gameObject)) {
			GlSingleton.I().Set ("ButtonsBusy", true);
			((SoundUtils)GlSingleton.I().Get ("SoundUtils")).PlaySound (gameObject, "ButtonClickSound");
			// Clears "ButtonsBusy" and returns when gameplay is not loaded.
			if (!GlSingleton.I().GetBoolean ("GamePlayLoaded")) {
				GlSingleton.I().Set ("ButtonsBusy", false);
				return;
			}
			((ConfigStory)GlSingleton.I().Get ("ConfigStory")).StartCoroutine_Auto (((ConfigStory)GlSingleton.I().Get ("ConfigStory")).PlayGame ());
		}
	}
	
	public void Main ()
	{
	}

	public Button_PlayStoryGame()
	{
	}
}
