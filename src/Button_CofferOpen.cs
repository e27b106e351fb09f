using UnityEngine;

[System.Serializable]
public class Button_CofferOpen : MonoBehaviour
{	

	/// <summary>
	/// Each click plays a sound and starts PlayOpen on the MenuStory object's ConfigStory, with no
	/// check of the coffer's state first.
	/// </summary>
	public void OnMouseDown()
	{
		
		SoundUtils su = (SoundUtils)GlSingleton.I().Get("SoundUtils");
		su.PlaySound(this.gameObject, "ButtonClickSound");
		
		// The ConfigStory is looked up by object name on every click, not through GlSingleton.
		GameObject goSM = GameObject.Find("MenuStory");	
		ConfigStory sigstory = (ConfigStory)goSM.GetComponent( "ConfigStory" );		
		sigstory.StartCoroutine_Auto(sigstory.PlayOpen());
	}
	public void Main() {}
}
