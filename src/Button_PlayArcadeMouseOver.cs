/*
 * On hover, when no button is busy, this object grows by 5% of its starting scale if arcade is
 * unlocked or cheat mode is on; otherwise it posts "ShowArcadeLock". Leaving undoes any growth and
 * posts "HideArcadeLock".
 */
using System;
using UnityEngine;

[Serializable]
public class Button_PlayArcadeMouseOver : MonoBehaviour
{
	public Vector3 deltaScale;
	public bool iEnter = false;
	public bool iScale = false;
	
	public void Start ()
	{
		// Computed once from the base scale, so the exit handler subtracts exactly what the enter
		// handler added; for example, a scale of (2,2,2) grows to (2.1,2.1,2.1).
		deltaScale = transform.localScale * 0.050f;
	}
	
	public void OnMouseEnter ()
	{
		GlSingleton glSingleton = GlSingleton.I();
		if (!glSingleton.Cont ("ButtonsBusy") || !glSingleton.GetBoolean ("ButtonsBusy")) {
			iEnter = true;
			if (!GlSingleton.I().Player().GetGameLock ("Arcade") || GlSingleton.I().GetInt ("CheatMode") != 0) {
				iScale = true;
				transform.localScale = transform.localScale + deltaScale;
				((SoundUtils)GlSingleton.I().Get ("SoundUtils")).PlaySound (gameObject, "ButtonOverSound");
			} else {
				Msg.Call ("ShowArcadeLock");
			}
		}
	}
	
	public void OnMouseExit ()
	{
		if (iEnter) {
			iEnter = false;
			if (iScale) {
				iScale = false;
				transform.localScale = transform.localScale - deltaScale;
			}
			Msg.Call ("HideArcadeLock");
		}
	}
	
	public void Main ()
	{
	}

	public Button_PlayArcadeMouseOver()
	{
		iEnter = false;
		iScale = false;
	}
}
