using UnityEngine;
// Button_MainAdd.cs
// Button_MainAdd переходим в Главное меню

[System.Serializable]
public class Button_MainAdd : MonoBehaviour {
		
		private MenuManager mmanager;
		
		
		// инициализация
		public void Start(){
		    mmanager = (MenuManager) GlSingleton.I().Get("MenuManager");
		}
		
		
		public void OnMouseDown(){
		    ShowMenu();
		}		
		
		public void ShowMenu(){
		 // Shows the MenuMainAddTable window after CheckActive passes, setting ButtonsBusy so
		 // other buttons ignore hovering meanwhile.
		 if( Interface.CheckActive(gameObject) ) {  // для самостоятельного управления подсветкой В КОРУТИНЕ ! 			
			GlSingleton.I().Set("ButtonsBusy", true); // занято 
			// звук щелчка                                        
            ((SoundUtils) GlSingleton.I().Get("SoundUtils")).PlaySound(gameObject, "ButtonClickSound");

            mmanager.StartCoroutine( mmanager.ShowWindow( "MenuMainAddTable" ) );
            
           }
		}
}
