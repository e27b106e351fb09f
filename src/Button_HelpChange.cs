/*
 * Pages the help window: a click plays the click sound and calls ConfigHelp.Change with val on the
 * "MenuHelp" object found in Start. val defaults to 0, and since it is public, each button
 * instance can carry its own value.
 */
using UnityEngine;
// Button_HelpChange.cs
// Button_HelpChange присоединен к кнопке-Help

[System.Serializable]
public class Button_HelpChange : MonoBehaviour {
		
		public ConfigHelp cHelp;
		
		public int val;
		
		public Button_HelpChange(){
		    val = 0;
		}
		
		 // инициализация
		public void Start(){
		    GameObject cfgHelp = GameObject.Find("MenuHelp");
		    cHelp = (ConfigHelp) cfgHelp.GetComponent("ConfigHelp");
		}
		

		public void OnMouseDown(){
			// звук щелчка                                        
		    ((SoundUtils) GlSingleton.I().Get("SoundUtils")).PlaySound(gameObject, "ButtonClickSound");
            cHelp.Change( val );
		}
}
