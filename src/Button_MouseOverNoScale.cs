/*
 * Plays the over sound on mouse enter unless ButtonsBusy is registered and true. It does no
 * scaling, and mouse exit does nothing.
 */
using UnityEngine;
// Button_MouseOverNoScale.cs

[System.Serializable]
public class Button_MouseOverNoScale : MonoBehaviour {

	public void Start(){}
	
	public void OnMouseEnter(){
  	  GlSingleton gl = GlSingleton.I();
	    // A missing ButtonsBusy entry counts as not busy.
	    if( !gl.Cont("ButtonsBusy") || !gl.GetBoolean("ButtonsBusy") ) { 
             ((SoundUtils) GlSingleton.I().Get("SoundUtils")).PlaySound(gameObject, "ButtonOverSound");
	      }  
      }
    
	public void OnMouseExit(){  
    }
}
