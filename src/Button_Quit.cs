/*
 * Opens the "MenuQuit" window on a click, or on Escape when "MenuMain" is the active main window,
 * CheckActiveModal passes for an empty name and "EscBusy" is not set. ShowMenu then requires the
 * button to be active and marks buttons busy before opening the window.
 */
using System;
using UnityEngine;

[Serializable]
public class Button_Quit : MonoBehaviour
{
	private MenuManager mmanager;
	
	public void Start ()
	{
		mmanager = (MenuManager) GlSingleton.I().Get ("MenuManager");
	}
	
	public void Update ()
	{
		if ((bool) mmanager.CheckActiveMain ("MenuMain") && (bool) mmanager.CheckActiveModal (string.Empty) && Input.GetKeyDown (KeyCode.Escape) && !GlSingleton.I().GetBoolean ("EscBusy")) {
			ShowMenu ();
		}
	}
	
	public void OnMouseDown ()
	{
		ShowMenu ();
	}
	
	public void ShowMenu ()
	{
		if (Interface.CheckActive (gameObject)) {
			GlSingleton.I().Set ("ButtonsBusy", true);
			((SoundUtils)GlSingleton.I().Get ("SoundUtils")).PlaySound (gameObject, "ButtonClickSound");
			mmanager.StartCoroutine_Auto (mmanager.ShowWindow ("MenuQuit"));
		}
	}
	
	public void Main ()
	{
	}

	public Button_Quit()
	{
	}
}
