/*
 * Leaves the level result screen for relax mode. When no button is busy, a click marks buttons
 * busy, plays the sound and posts "EndResult". After 0.1 seconds it hides "MenuLResult" with its
 * coroutine, hides "GamePlay" at once, then posts "ShowRelax".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Button_Relax : MonoBehaviour
{
	private MenuManager mmanager;
	
	public void Start ()
	{
		mmanager = (MenuManager) GlSingleton.I().Get ("MenuManager");
	}
	
	public IEnumerator OnMouseDown ()
	{
		if (!GlSingleton.I().GetBoolean ("ButtonsBusy")) {
			GlSingleton.I().Set ("ButtonsBusy", true);
			((SoundUtils)GlSingleton.I().Get ("SoundUtils")).PlaySound (gameObject, "ButtonClickSound");
			Msg.Call ("EndResult");
			yield return new WaitForSeconds (0.1f);
			mmanager.StartCoroutine_Auto (mmanager.HideWindow ("MenuLResult"));
			mmanager.HideWindowQuick ("GamePlay");
			Msg.Call ("ShowRelax");
		}
	}
	
	public void Main ()
	{
	}
}
