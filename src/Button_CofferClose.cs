/*
 * Closes the coffer on Escape or on a click. It acts only when ConfigStory has cofop equal to 1
 * and bOpen set, and then plays a click sound and starts PlayClose.
 */
using UnityEngine;

[System.Serializable]
public class Button_CofferClose : MonoBehaviour
{	
	public void Update ()
	{
		if (Input.GetKeyDown(KeyCode.Escape)) CofferClose();
	}

	public void OnMouseDown()
	{	
		CofferClose();
	}
	
	public void CofferClose()
	{
		ConfigStory sigstory = (ConfigStory)GlSingleton.I().Get("ConfigStory");
		if (sigstory.cofop == 1 && sigstory.bOpen)
		{		
			SoundUtils su = (SoundUtils)GlSingleton.I().Get("SoundUtils");
			su.PlaySound(this.gameObject, "ButtonClickSound");
			
			sigstory.StartCoroutine_Auto(sigstory.PlayClose());
		}
	}
	public void Main() {}
}
