using UnityEngine;

[System.Serializable]
public class Button_ContNo : MonoBehaviour
{	
	/// <summary>
	/// Because OnMouseDown returns IEnumerator, Unity runs it as a coroutine, which lets the jump
	/// wait for the window to close.
	/// </summary>
	public System.Collections.IEnumerator OnMouseDown ()
	{	
		if (Interface.CheckActive(this.gameObject))
		{
			GlSingleton gs = GlSingleton.I();
			gs.Set("ButtonsBusy", true);
			
			SoundUtils su = (SoundUtils)GlSingleton.I().Get("SoundUtils");
			su.PlaySound(this.gameObject, "ButtonClickSound");
					
			// Zeroing the last completed Arcade level is what makes No differ from Yes, which
			// reads that value instead.
			gs.Player().SetLastLevelComplited("Arcade", 0);
			int lastlevel = gs.Player().GetLastLevel("Arcade");			
			Msg.Call("SelectArcadeLevel", lastlevel);
			
			MenuManager mmanager = (MenuManager)GlSingleton.I().Get("MenuManager");							
			// Yielding the started coroutine makes JumpArcade wait until HideWindow has finished.
			yield return mmanager.StartCoroutine_Auto(mmanager.HideWindow("MenuCont"));	
			
			Msg.Call("JumpArcade");
		}
	}
	public void Main() {}
}
