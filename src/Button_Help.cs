/*
 * Opens in-game help for the current game mode. ShowHelp runs only if buttons aren't busy, a
 * TimeManager is registered with time enabled, no level is loading and no MagicDevice flag is set.
 * It then marks buttons busy, stops time, plays a click and chooses a help page from
 * CurrentGamePlay.
 */
using UnityEngine;
// Button_Help.cs
// Button_Help присоединен к кнопке-Help

[System.Serializable]
public class Button_Help : MonoBehaviour {
		
		private MenuManager mmanager;
		
		private ConfigHelp cfgHelp;
		
		// инициализация
		public void Start(){
		    mmanager = (MenuManager) GlSingleton.I().Get("MenuManager");
		    GameObject cHelp = GameObject.Find("Menu/MenuHelp");
		    cfgHelp = (ConfigHelp) cHelp.GetComponent("ConfigHelp");
		}
		
		
		public void OnMouseDown(){
		    ShowHelp();
		}		
		
		public void ShowHelp(){

            // Each check returns before anything changes, so a refused click leaves ButtonsBusy
            // and time untouched.
            if( GlSingleton.I().GetBoolean("ButtonsBusy") ) return; // идет действие бат.
            if( !GlSingleton.I().Cont("TimeManager") ||
                ((TimeManager) GlSingleton.I().Get("TimeManager")).timeenable == false ) return;
            // A missing LevelOnLoad entry counts as not loading. A missing MagicDevice entry below
            // is treated the same way.
            if( ( GlSingleton.I().Cont("LevelOnLoad") && 
                GlSingleton.I().GetBoolean("LevelOnLoad"))  ) return; // нельзя сейчас
            
            if( GlSingleton.I().Cont("MagicDevice") ) 
                if( GlSingleton.I().GetBoolean("MagicDevice") ) return;
                
            // Busy is set before TimeStop so other buttons are blocked for the whole time help is
            // open.
            GlSingleton.I().Set("ButtonsBusy", true); // занято                                          
			
                Msg.Call(@"TimeStop");
			// звук щелчка                                        
            ((SoundUtils) GlSingleton.I().Get("SoundUtils")).PlaySound(gameObject, "ButtonClickSound");
            
            if( GlSingleton.I().Cont("CurrentGamePlay")){
                int gp = GlSingleton.I().GetInt("CurrentGamePlay");
                // Modes 0, 1 and 2 send MenuHelp with pages 2, 4 and 5. Other values send nothing.
                switch( gp ){   //  в зависимости от текущего ГеймПлэйн
                    case 0: // Всякая фигня
                        Msg.Call( "MenuHelp", 2 );
                        break;
                    case 1: // Флора-Фауна
                        Msg.Call( "MenuHelp", 4 );
                        break;
                    case 2: // Характер
                        Msg.Call( "MenuHelp", 5 );
                        break;   
                    case 3: // Десять
                        // Mode 3 opens no help window, so it undoes the busy flag and the time
                        // stop here and just shows the hidden tips.
                        GlSingleton.I().Set("ButtonsBusy", false); // свободно                                          
                        Msg.Call(@"TimeStart");
                        Msg.Call(@"TenHiddenTips");
                        break;   
                }
            }           
		}
}
