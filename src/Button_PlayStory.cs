/*
 * A click or the Return or keypad Enter key starts story play when menuName is the active modal
 * window and the button is active. If no story difficulty is stored it defaults to "Action", then
 * "PlayStoryEvent" is posted with two true arguments.
 */
using System;
using UnityEngine;

[Serializable]
public class Button_PlayStory : MonoBehaviour
{
	public String menuName;
	private MenuManager mmanager;
	
	public void Start ()
	{
		mmanager = (MenuManager) GlSingleton.I().Get ("MenuManager");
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
		if ((bool) mmanager.CheckActiveModal (menuName) && Interface.CheckActive (gameObject)) {
			if (GlSingleton.I().Player().GetDifficulty ("Story") == string.Empty) {
				GlSingleton.I().Player().SetDifficulty ("Story", "Action");
			}
			Msg.Call ("PlayStoryEvent", true, true);
		}
	}
	
	public void Main ()
	{
	}

	public Button_PlayStory()
	{
	}
}
