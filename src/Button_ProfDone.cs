/*
 * On a click of an active button, marks buttons busy, plays the click sound and, if Start found a
 * menu manager, runs its HideWindow coroutine to close "MenuProf".
 */
using System;
using UnityEngine;

[Serializable]
public class Button_ProfDone : MonoBehaviour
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
				mm.StartCoroutine_Auto (mm.HideWindow ("MenuProf"));
			}
		}
	}
	
	public void Main ()
	{
	}

	public Button_ProfDone()
	{
	}
}
