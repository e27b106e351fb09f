/*
 * Advances a result screen on click or on Escape, Return, Enter or Space. It sends EndResult, then
 * hands further input to a Button_DoneResult and removes itself.
 */
using UnityEngine;

[System.Serializable]
public class Button_DoneResult1 : MonoBehaviour
{
	public string menuName;
	
	private MenuManager mmanager;

	public void Start ()
	{	
		mmanager = (MenuManager)GlSingleton.I().Get("MenuManager");	
	}

	public void Update ()
	{		
		if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Space)) StartCoroutine_Auto(EndResult());
	}
	
	public void OnMouseDown ()
	{			
		StartCoroutine_Auto(EndResult());
	}
	
	public System.Collections.IEnumerator EndResult ()
	{	
		// The checks run only when each coroutine starts, so two inputs within the 0.2-second wait
		// can both pass them.
		if(!GlSingleton.I().GetBoolean("ButtonsBusy") && mmanager.CheckActiveModal(menuName))
		{			
			
			SoundUtils su = (SoundUtils)GlSingleton.I().Get("SoundUtils");
			su.PlaySound(this.gameObject, "ButtonClickSound");
			
			Msg.Call("EndResult");
			
			yield return new WaitForSeconds(0.1f);			
			
			Button_DoneResult b = (Button_DoneResult)this.gameObject.GetComponent( "Button_DoneResult" );
			// An existing Button_DoneResult keeps its own menuName; only a newly added one is set
			// to MenuLResult.
			if (!(bool)b)
			{
				b = (Button_DoneResult)this.gameObject.AddComponent( "Button_DoneResult" );
   				b.menuName = "MenuLResult";
			}
			
			yield return new WaitForSeconds(0.1f);			
			
			// Removing this component leaves the next input to Button_DoneResult, which ends the
			// screen through Done.
			Destroy(this);			
		}
	}
	
	public void Main() {}
}
