/*
 * On a click of an active button, marks buttons busy, plays the click sound and posts
 * "FillHallOfFame" before opening the "MenuScor" window.
 */
using System;
using UnityEngine;

[Serializable]
public class Button_Scor : MonoBehaviour
{
	private MenuManager mmanager;
	
	public void Start ()
	{
		mmanager = (MenuManager) GlSingleton.I().Get ("MenuManager");
	}
	
	public void OnMouseDown ()
	{
		if (Interface.CheckActive (gameObject)) {
			GlSingleton.I().Set ("ButtonsBusy", true);
			((SoundUtils)GlSingleton.I().Get ("SoundUtils")).PlaySound (gameObject, "ButtonClickSound");
			Msg.Call ("FillHallOfFame");
			mmanager.StartCoroutine_Auto (mmanager.ShowWindow ("MenuScor"));
		}
	}
	
	public void Main ()
	{
	}

	public Button_Scor()
	{
	}
}
