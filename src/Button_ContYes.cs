using UnityEngine;

[System.Serializable]
public class Button_ContYes : MonoBehaviour
{	
	/// <summary>
	/// The Yes answer on MenuCont resumes from the last completed Arcade level and sends
	/// ArcadePlay.
	/// </summary>
	public System.Collections.IEnumerator OnMouseDown ()
	{
		if (Interface.CheckActive(this.gameObject))
		{
			GlSingleton gs = GlSingleton.I();
			gs.Set("ButtonsBusy", true);
			
			SoundUtils su = (SoundUtils)GlSingleton.I().Get("SoundUtils");
			su.PlaySound(this.gameObject, "ButtonClickSound");
			
			int lastlevel = gs.Player().GetLastLevelComplited("Arcade");
			Msg.Call("SelectArcadeLevel", lastlevel);
			Msg.Call("ArcadePlay");
			
			MenuManager mmanager = (MenuManager)GlSingleton.I().Get("MenuManager");						
			// JumpArcade is sent only after HideWindow finishes, because the started coroutine is
			// yielded.
			yield return mmanager.StartCoroutine_Auto(mmanager.HideWindow("MenuCont"));	
			
			Msg.Call("JumpArcade");
		}
	}
	public void Main() {}
}
