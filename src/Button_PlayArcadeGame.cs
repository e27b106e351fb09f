/*
 * Starts an arcade game from a click, the Return or keypad Enter key, or an "ArcadePlay" message,
 * which is listened for only while the component is enabled. Action clears the busy flag and stops
 * if gameplay is not loaded. Otherwise DoArcadePlay moves the active background to z -29, loads
 * the arcade scenario and shows the GamePlay window. After 0.3 seconds it moves the colour ring to
 * z -1, then polls every 0.01 seconds until "ButtonsBusy" clears. Finally it returns the
 * background to z 0 unless "MenuArcade" is the active main window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Button_PlayArcadeGame : MonoBehaviour
{
	public void OnEnable ()
	{
		Msg.AddListener ("ArcadePlay", ArcadePlay);
	}
	
	public void OnDisable ()
	{
		Msg.RemoveListener ("ArcadePlay", ArcadePlay);
	}
	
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
		if (Interface.CheckActive (gameObject)) {
			GlSingleton.I().Set ("ButtonsBusy", true);
			((SoundUtils)GlSingleton.I().Get ("SoundUtils")).PlaySound (gameObject, "ButtonClickSound");
			if (!GlSingleton.I().GetBoolean ("GamePlayLoaded")) {
				GlSingleton.I().Set ("ButtonsBusy", false);
			} else {
				ArcadePlay ();
			}
		}
	}
	
	public void ArcadePlay ()
	{
		StartCoroutine_Auto (DoArcadePlay ());
	}
	
	public IEnumerator DoArcadePlay ()
	{
		GlSingleton.I().Set ("ButtonsBusy", true);
		GameObject activeBG = ((BackgroundManager)GlSingleton.I().Get ("BackgroundManager")).GetActiveBG ();
		if ((bool) activeBG) {
			int z2 = -29;
			Vector3 localTransform = activeBG.transform.localPosition;
			localTransform.z = z2;
			activeBG.transform.localPosition = localTransform;
		}
		((LevelUtils)GlSingleton.I().Get ("LevelUtils")).StartCoroutine_Auto (((LevelUtils)GlSingleton.I().Get ("LevelUtils")).LevelFromScenario ("Arcade"));
		MenuManager menuManager = (MenuManager)GlSingleton.I().Get ("MenuManager");
		menuManager.StartCoroutine_Auto (menuManager.ShowWindow ("GamePlay"));
		yield return new WaitForSeconds (0.3f);
		Vector3 localPos = ((ConfigArcade)GlSingleton.I().Get ("ConfigArcade")).colorRing.transform.position;
		int z = -1;
		localPos.z = z;
		((ConfigArcade)GlSingleton.I().Get ("ConfigArcade")).colorRing.transform.position = localPos;
		// The flag set at the start of this coroutine has to be cleared somewhere else before this
		// loop can end and the background can be restored.
		while ((bool) GlSingleton.I().GetBoolean ("ButtonsBusy")) {
			yield return new WaitForSeconds (0.01f);
		}
		if ((bool) activeBG && !menuManager.CheckActiveMain ("MenuArcade")) {
			Vector3 localTransform2 = activeBG.transform.localPosition;
			int z3 = 0;
			localTransform2.z = z3;
			activeBG.transform.localPosition = localTransform2;
		}
	}
	
	public void Main ()
	{
	}

	public Button_PlayArcadeGame()
	{
	}
}
