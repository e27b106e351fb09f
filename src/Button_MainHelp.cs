/*
 * Opens the main-menu help on click. When Interface.CheckActive allows it, it marks buttons busy,
 * plays a click and sends MenuHelpMain. Start caches the MenuManager and the ConfigHelp on
 * "Menu/MenuHelp", and it throws if that object is absent.
 */
using UnityEngine;
// Button_MainHelp.cs
// Button_MainHelp присоединен к кнопке-Help

[System.Serializable]
public class Button_MainHelp : MonoBehaviour {
		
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
		 // If CheckActive refuses, nothing happens, not even the sound.
		 if( Interface.CheckActive(gameObject) ) {  // для самостоятельного управления подсветкой В КОРУТИНЕ ! 		
			GlSingleton.I().Set("ButtonsBusy", true); // занято 
			// звук щелчка                                        
            ((SoundUtils) GlSingleton.I().Get("SoundUtils")).PlaySound(gameObject, "ButtonClickSound");
           
           Msg.Call("MenuHelpMain");
           
		   }
		}
}
