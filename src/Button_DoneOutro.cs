using UnityEngine;

[System.Serializable]
public class Button_DoneOutro : MonoBehaviour
{	
	public int currgp;
	public bool iReadyToClick = true;
	
	public void Start ()
	{	
		iReadyToClick = true;
	}

	/// <summary>
	/// A single click shows MenuMain, sends ForcedHide and hides the background once MenuMain is no
	/// longer the active main menu.
	/// </summary>
	public System.Collections.IEnumerator OnMouseDown ()
	{	
		if (iReadyToClick)
		{
			iReadyToClick = false;			
       		
			SoundUtils su = (SoundUtils)GlSingleton.I().Get("SoundUtils");
			su.PlaySound(this.gameObject, "ButtonClickSound");
				
			MenuManager mmanager = (MenuManager)GlSingleton.I().Get("MenuManager");				
			mmanager.StartCoroutine_Auto(mmanager.ShowWindow("MenuMain"));
			Msg.Call("ForcedHide");
			
			// The first wait comes before any check, so HideBG runs at least one second after the
			// click and then only after a poll finds MenuMain inactive.
			yield return new WaitForSeconds(1f);
			while (mmanager.CheckActiveMain("MenuMain"))
			{
				yield return new WaitForSeconds(1f);
			}
			
			((BackgroundManager)GlSingleton.I().Get("BackgroundManager")).HideBG();
		}
	}
	
	public void Main() {}
}
