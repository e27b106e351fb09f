/*
 * Confirm button for the new-player dialog. enable decides the outcome. When it is true, a click
 * plays the click sound, hides MenuNewPl through MenuManager and sets done. When it is false, it
 * plays NoSound and frees the buttons. ButtonsBusy is set at the start of every click that
 * CheckActive accepts.
 */
using UnityEngine;
// Button_NewPlOk.cs
// Button_NewPlOk ввод имени игрока

[System.Serializable]
public class Button_NewPlOk : MonoBehaviour {
		
		private MenuManager mm;
		
		public bool enable;
		public bool done;
		
		public Button_NewPlOk(){
		    enable = false;
		    done = false;
		}
		
		public void Start(){
		    mm = (MenuManager) GlSingleton.I().Get("MenuManager");
		}

		public void OnMouseDown(){
		 if( Interface.CheckActive(gameObject) ) {  // для самостоятельного управления подсветкой В КОРУТИНЕ ! 
		// звук щелчка  
        GlSingleton.I().Set("ButtonsBusy", true); // занято                                        
		
		    // Only the paths that start no window coroutine clear ButtonsBusy here.
		    if( enable ){
           ((SoundUtils) GlSingleton.I().Get("SoundUtils")).PlaySound(gameObject, "ButtonClickSound");

		    if( mm ) {
			mm.StartCoroutine( mm.HideWindow("MenuNewPl") );
			    } else GlSingleton.I().Set("ButtonsBusy", false); // свободно 
	           done = true;
	        } else {
           	  ((SoundUtils) GlSingleton.I().Get("SoundUtils")).PlaySound(gameObject, "NoSound");
               GlSingleton.I().Set("ButtonsBusy", false); // свободно 
             }

           }
		}

}
