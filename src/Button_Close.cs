/*
 * Closes the window named menuName on click or Escape, but only while that window is the active
 * modal. Start must run first, because Update and OnMouseDown both use the fetched mmanager.
 */
using UnityEngine;

[System.Serializable]
public class Button_Close : MonoBehaviour
{
	public string menuName;
	
	private MenuManager mmanager;

	public void Start ()
	{	
		mmanager = (MenuManager)GlSingleton.I().Get("MenuManager");	
	}

	public void Update ()
	{		
		if (mmanager.CheckActiveModal(menuName) && Input.GetKeyDown(KeyCode.Escape))
		{
			HideMenu();
		}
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
			// ButtonsBusy is set before the hide coroutine starts, so other buttons that check the
			// flag ignore input while the window hides.
			gs.Set("ButtonsBusy", true);	
			
			SoundUtils su = (SoundUtils)GlSingleton.I().Get("SoundUtils");
			su.PlaySound(this.gameObject, "ButtonClickSound");
			
			mmanager.StartCoroutine_Auto(mmanager.HideWindow(menuName));					
		}
	}
	
	public void Main() {}
}
