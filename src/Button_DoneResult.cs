/*
 * Ends a result screen on click or on Escape, Return, Enter or Space by starting the Done
 * coroutine of GetGA.
 */
using UnityEngine;

[System.Serializable]
public class Button_DoneResult : MonoBehaviour
{
	public string menuName;
	
	private MenuManager mmanager;

	public void Start ()
	{	
		mmanager = (MenuManager)GlSingleton.I().Get("MenuManager");	
	}

	public void Update ()
	{		
		if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Space)) HideMenu();
	}
	
	public void OnMouseDown ()
	{	
		HideMenu();
	}
	
	public void HideMenu ()
	{		
		// Setting ButtonsBusy here makes repeated input in later frames fail this check, so Done
		// starts only once.
		if(mmanager.CheckActiveModal(menuName) && !GlSingleton.I().GetBoolean("ButtonsBusy"))
		{			
			GlSingleton.I().Set("ButtonsBusy", true);					
		
			GlSingleton.I().GetGA().StartCoroutine_Auto(GlSingleton.I().GetGA().Done());		
		}
	}
	
	public void Main() {}
}
