/*
 * Opens the abort menu on a click, or on Escape or Space during play. It stops time, shows the
 * menu and saves the active player. Once a level of the current game type has been completed, it
 * also writes the level state to that player's file.
 */
using UnityEngine;
	
	[System.Serializable]
	public class Button_Abort:MonoBehaviour{
		private MenuManager mmanager;
		public Button_Abort() {
		}
		public void  Start (){
			mmanager = GlSingleton.I().Get("MenuManager") as MenuManager;
		}
		public void  Update (){
			if((Input.GetKeyDown(KeyCode.Escape))||(Input.GetKeyDown(KeyCode.Space)))ShowMenu();
		}
		public void  OnMouseDown (){
			ShowMenu();
		}
		public void  ShowMenu (){
			//create an abort menu and doing buttons unavailable
			if(!GlSingleton.I().GetBoolean("ButtonsBusy")){
				// Every guard must pass: no buttons busy, a registered TimeManager whose clock is
				// running, and LevelOnLoad and MagicDevice each either unregistered or false.
				if((GlSingleton.I().Cont("TimeManager"))&&((GlSingleton.I().Get("TimeManager")as TimeManager).timeenable))
				if((!GlSingleton.I().Cont("LevelOnLoad"))||(!GlSingleton.I().GetBoolean("LevelOnLoad"))){
				if((!GlSingleton.I().Cont("MagicDevice"))||(!GlSingleton.I().GetBoolean("MagicDevice"))){
				GlSingleton.I().Set("ButtonsBusy", true);
				Msg.Call("TimeStop");
				Msg.Call("StopReadyGo");
				(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(gameObject, "ButtonClickSound");
				mmanager.ShowAbort();
				PlayerProp.SaveActivePlayer();
				if(GlSingleton.I().Player().GetLastLevelComplited(GlSingleton.I().GetString("GameType"))!=0){
					// The folder number is one-based, so player index 0 saves under
					// "<_path>/1/<LevelFileName>.plist".
					string path = PlayerProp._path+"/"+(PlayerProp.idxPlayer+1)+"/"+GlSingleton.I().GetString("LevelFileName")+".plist";
					int numCurrGamePlay = GlSingleton.I().GetInt("CurrentGamePlay");
					(GlSingleton.I().Get("LevelUtils") as LevelUtils).SaveLevelImmediate(path, numCurrGamePlay);
				}
				}
				}
			}
		}
	}
