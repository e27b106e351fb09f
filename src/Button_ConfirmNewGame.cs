using UnityEngine;

[System.Serializable]
public class Button_ConfirmNewGame : MonoBehaviour
{	
	/// <summary>
	/// When this button is active, a click sets ButtonsBusy, plays a sound and starts MenuManager
	/// showing MenuConfirmNewGame.
	/// </summary>
	public void OnMouseDown ()
	{	
		if (Interface.CheckActive(this.gameObject))
		{
			GlSingleton gs = GlSingleton.I();
			gs.Set("ButtonsBusy", true);
			
			SoundUtils su = (SoundUtils)GlSingleton.I().Get("SoundUtils");
			su.PlaySound(this.gameObject, "ButtonClickSound");
					
			MenuManager mmanager = (MenuManager)GlSingleton.I().Get("MenuManager");				
			mmanager.StartCoroutine_Auto(mmanager.ShowWindow("MenuConfirmNewGame"));
		}
	}
	public void Main() {}
}
