using UnityEngine;
// Button_IfThis.cs
// Button_IfThis присоединен к кнопке-У меня есть

[System.Serializable]
public class Button_IfThis : MonoBehaviour {

        private MenuManager mm;
		
		public void Start(){
		    mm = (MenuManager) GlSingleton.I().Get("MenuManager");
		}
		
		public void OnMouseDown(){
		 // CheckActive gates the click; ButtonsBusy is then set and is expected to be cleared by
		 // the window code.
		 if( Interface.CheckActive(gameObject) ) {  // для самостоятельного управления подсветкой В КОРУТИНЕ ! 		
			GlSingleton.I().Set("ButtonsBusy", true); // занято 
			// звук щелчка                                        
            ((SoundUtils) GlSingleton.I().Get("SoundUtils")).PlaySound(gameObject, "ButtonClickSound");
            // If MenuManager was not found, no window opens and ButtonsBusy stays true.
            if( mm ) mm.StartCoroutine( mm.ShowWindow( "MenuProf" )  );

           }
		}
}
