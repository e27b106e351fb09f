/*
 * Closes the tips panel numbered tipsnum on a click or on Escape, Return, keypad Enter or Space by
 * sending a "HideTips" message with that number. butbusy makes it fire once: after the first
 * HideMenu, further keys and clicks are ignored, and nothing here clears the flag.
 */
using UnityEngine;
// Button_DoneTips.cs
// Button_DoneTips закрывает подсказки

[System.Serializable]
public class Button_DoneTips : MonoBehaviour {
		
		public int tipsnum;
		public bool butbusy;
		
		public void Update () {
		  if( !butbusy ) {	  
			if( Input.GetKeyDown( KeyCode.Escape ) || 
				Input.GetKeyDown( KeyCode.Return ) ||
				Input.GetKeyDown( KeyCode.KeypadEnter ) ||
				Input.GetKeyDown( KeyCode.Space )
				) {
				HideMenu();
				return;
			}
		  }
		}
		
		public void OnMouseDown(){
		  if( !butbusy ) 	this.HideMenu();
		}
		
		public void HideMenu(){   
		       // Set first, before the sound and message, so later calls from Update or
		       // OnMouseDown are blocked.
		       butbusy = true;
        if(Stat.isLog) Debug.Log("-- HideTips from Button_DoneTips");
			// звук щелчка                                        
           ((SoundUtils) GlSingleton.I().Get("SoundUtils")).PlaySound(gameObject, "ButtonClickSound");
		   Msg.Call( "HideTips", tipsnum );
		}
}
