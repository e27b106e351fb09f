/*
 * Opens the arcade menu on a click or Enter. It marks buttons busy, selects the player's last
 * arcade level through the "SelectArcadeLevel" message, shows "MenuArcade", then broadcasts
 * messages that turn game mode off and force a hide.
 */
using UnityEngine;
	
	[System.Serializable]
	public class Button_Arcade:MonoBehaviour{
		public Button_Arcade() {
		}
		public void  Update (){
			if((Input.GetKeyDown(KeyCode.Return))||(Input.GetKeyDown(KeyCode.KeypadEnter))){
				Action();
			}
		}
		public void  OnMouseDown (){
			Action();
		}
		public void  Action (){
			// Every step is skipped when Interface.CheckActive rejects this button.
			if(Interface.CheckActive(gameObject)){
				GlSingleton.I().Set("ButtonsBusy", true);
				(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(gameObject, "ButtonClickSound");
	
				//go to arcade menu
				int levelnum = GlSingleton.I().Player().GetLastLevel("Arcade");
				int levelcom = GlSingleton.I().Player().GetLastLevelComplited("Arcade");
				
				Msg.Call("SelectArcadeLevel", levelnum); // what level
				
				MenuManager mmanager = GlSingleton.I().Get("MenuManager") as MenuManager;
				mmanager.StartCoroutine(mmanager.ShowWindow("MenuArcade"));
				Msg.Call("GameModeOff");
				Msg.Call("ForcedHide");
			}
		}
	}
