/*
 * On a click of an active button, marks buttons busy, plays the click sound and sets the static
 * done flag. That flag is shared by every instance, and nothing in this class clears it.
 */
using System;
using UnityEngine;

[Serializable]
public class Button_ProfDDel : MonoBehaviour
{
	public static bool done = false;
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
			done = true;
		}
	}
	
	public void Main ()
	{
	}

	public Button_ProfDDel()
	{
	}
}
