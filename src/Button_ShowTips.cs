/*
 * When no button is busy, a click toggles the diam marker, saves its new state as the "ShowTips"
 * setting and plays the click sound.
 */
using System;
using UnityEngine;

[Serializable]
public class Button_ShowTips : MonoBehaviour
{
	public GameObject diam;
	
	public void OnMouseDown ()
	{
		if (!GlSingleton.I().GetBoolean ("ButtonsBusy")) {
			diam.active = !diam.active;
			GlSingleton.I().SetConfig ("ShowTips", diam.active);
			((SoundUtils)GlSingleton.I().Get ("SoundUtils")).PlaySound (gameObject, "ButtonClickSound");
		}
	}
	
	public void Main ()
	{
	}

	public Button_ShowTips()
	{
	}
}
