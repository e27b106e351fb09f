/*
 * Returns to the main menu on a click. One second later it hides the background, but only if the
 * main menu is the active main window and the background is not "Background_14_Stump".
 */
using UnityEngine;
using System.Collections;
	
	[System.Serializable]
	public class Button_BackMainMenu:MonoBehaviour{
		public Button_BackMainMenu() {
		}
		/// <summary>
		/// Unity runs this handler as a coroutine because it returns IEnumerator, which is what
		/// allows the one-second wait.
		/// </summary>
		public IEnumerator  OnMouseDown (){
			if(Interface.CheckActive(gameObject)){
				//set busy
				GlSingleton.I().Set("ButtonsBusy", true);
				//play click
				(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(gameObject, "ButtonClickSound");
	
				MenuManager menuman = GlSingleton.I().Get("MenuManager") as MenuManager;
				menuman.StartCoroutine(menuman.ShowWindow("MenuMain"));
				Msg.Call("ForcedHide");
				yield return new WaitForSeconds(1);
				if((menuman.CheckActiveMain("MenuMain"))&&((GlSingleton.I().Get("BackgroundManager") as BackgroundManager).GetActive()!="Background_14_Stump"))//back
					(GlSingleton.I().Get("BackgroundManager") as BackgroundManager).HideBG();
			}
		}
	}
