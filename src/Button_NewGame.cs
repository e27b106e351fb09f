using UnityEngine;
// Button_NewGame.cs
// Button_NewGame вход на диффикалти

[System.Serializable]
public class Button_NewGame : MonoBehaviour {
		
		public void OnMouseDown(){
		 if( Interface.CheckActive(gameObject) ) {  // для самостоятельного управления подсветкой В КОРУТИНЕ !  		
		// звук щелчка  
        GlSingleton.I().Set("ButtonsBusy", true); // занято                                        
           ((SoundUtils) GlSingleton.I().Get("SoundUtils")).PlaySound(gameObject, "ButtonClickSound");
           
           MenuManager mmanager = (MenuManager) GlSingleton.I().Get("MenuManager");
					
			// инициализация переменных	
			Msg.Call(@"InitGameProgress");
            
           //   выключаем, включаем кнопки
            GameObject go = null;
            // Action starts marked and Relax unmarked, so a new game defaults to Action
            // difficulty.
            go = GlSingleton.I().GetGO( "DifficultyDiam_Action" ); go.active = true;
          	go = GlSingleton.I().GetGO( "DifficultyDiam_Relax" ); go.active = false;
           mmanager.StartCoroutine( mmanager.ShowWindow( "MenuSelectDifficulty" ) );
		}
		}
}
