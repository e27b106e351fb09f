/*
 * Closes the window named menuName when it is the active modal, on click or on Escape, Return,
 * Enter or Space. HideMenu acts only when Interface.CheckActive passes; it sets ButtonsBusy, plays
 * a sound and starts HideWindow.
 */
using UnityEngine;

[System.Serializable]
public class Button_Done : MonoBehaviour
{
	public string menuName;
	
	private MenuManager mmanager;

	public void Start ()
	{	
		// Update and clicks use mmanager, so they depend on Start having run.
		mmanager = (MenuManager)GlSingleton.I().Get("MenuManager");	
	}

	public void Update ()
	{		
		if (mmanager.CheckActiveModal(menuName))
			if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Space)) HideMenu();
	}
	
	public void OnMouseDown ()
	{	
		if (mmanager.CheckActiveModal(menuName))
		{
			HideMenu();
		}
	}
	
	public void HideMenu ()
	{		
		if (Interface.CheckActive(this.gameObject))
		{
			GlSingleton gs = GlSingleton.I();
			gs.Set("ButtonsBusy", true);
					
			SoundUtils su = (SoundUtils)GlSingleton.I().Get("SoundUtils");
			su.PlaySound(this.gameObject, "ButtonClickSound");
			
			mmanager.StartCoroutine_Auto(mmanager.HideWindow(menuName));					
		}
	}
	
	public void Main() {}
}
