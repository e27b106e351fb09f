/*
 * On a click of an active button, marks buttons busy and plays the click sound. With a menu
 * manager it runs ShowWindow1 for "MenuProf" and "MenuProfN" and empties the shared
 * ConfigProfN.playerName. Without one it clears the busy flag again, so no window change is left
 * pending.
 */
using System;
using UnityEngine;

[Serializable]
public class Button_ProfNCancel : MonoBehaviour
{
	private MenuManager mm;
	
	public void Start ()
	{
		mm = (MenuManager) GlSingleton.I().Get ("MenuManager");
	}
	
	public void OnMouseDown ()
	{
		if (Interface.CheckActive (gameObject)) {
			GlSingleton.I().Set ("ButtonsBusy", true);
			((SoundUtils)GlSingleton.I().Get ("SoundUtils")).PlaySound (gameObject, "ButtonClickSound");
			if ((bool) mm) {
				mm.StartCoroutine_Auto (mm.ShowWindow1 ("MenuProf", "MenuProfN"));
				ConfigProfN.playerName = string.Empty;
			} else {
				GlSingleton.I().Set ("ButtonsBusy", false);
			}
		}
	}
	
	public void Main ()
	{
	}

	public Button_ProfNCancel()
	{
	}
}
