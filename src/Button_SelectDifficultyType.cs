/*
 * On a click of an active button, shows the marker for difftype and hides the other one, plays the
 * click sound with no source object and stores difftype as the story difficulty. Any value other
 * than "Action", including the empty default, shows the Relax marker, but the value itself is
 * stored unchanged.
 */
using System;
using UnityEngine;

[Serializable]
public class Button_SelectDifficultyType : MonoBehaviour
{
	public String difftype;
	
	public void OnMouseDown ()
	{
		if (Interface.CheckActive (gameObject)) {
			GameObject diamRelax = GlSingleton.I().GetGO ("DifficultyDiam_Relax") as GameObject;
			GameObject diamAction = GlSingleton.I().GetGO ("DifficultyDiam_Action") as GameObject;
			if (difftype == "Action") {
				diamAction.active = true;
				diamRelax.active = false;
			} else {
				diamAction.active = false;
				diamRelax.active = true;
			}
			((SoundUtils)GlSingleton.I().Get ("SoundUtils")).PlaySound (null, "ButtonClickSound");
			GlSingleton.I().Player().SetDifficulty ("Story", difftype);
		}
	}
	
	public void Main ()
	{
	}

	public Button_SelectDifficultyType()
	{
		difftype = string.Empty;
	}
}
