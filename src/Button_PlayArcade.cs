/*
 * On a click, when the button is active and arcade is unlocked or cheat mode is non-zero, marks
 * buttons busy, plays the click sound, switches to the castles view and the arcade background,
 * opens "MenuArcadeM" and records "Arcade" as the game type.
 */
using System;
using UnityEngine;

[Serializable]
public class Button_PlayArcade : MonoBehaviour
{
	public void OnMouseDown ()
	{
		if (Interface.CheckActive (gameObject)) {
			if (!GlSingleton.I().Player().GetGameLock ("Arcade") || GlSingleton.I().GetInt ("CheatMode") != 0) {
				GlSingleton.I().Set ("ButtonsBusy", true);
				((SoundUtils)GlSingleton.I().Get ("SoundUtils")).PlaySound (gameObject, "ButtonClickSound");
				Msg.Call ("SetCastlesView");
				((BackgroundManager)GlSingleton.I().Get ("BackgroundManager")).ShowBG ("Background_ArcadeM");
				MenuManager menuManager = ((MenuManager)GlSingleton.I().Get ("MenuManager"));
				menuManager.StartCoroutine_Auto (menuManager.ShowWindow ("MenuArcadeM"));
				GlSingleton.I().ReReg ("GameType", "Arcade");
			}
		}
	}
	
	public void Main ()
	{
	}
	
	public Button_PlayArcade()
	{
	}
}
