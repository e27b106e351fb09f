/*
 * Hover growth with sound. Entering while buttons aren't busy grows the object by a fixed step and
 * plays the over sound. Exiting shrinks it back only if that enter was accepted, so a busy-time
 * enter can't leave it shrunk.
 */
using UnityEngine;
// Button_MouseOver.cs

[System.Serializable]
public class Button_MouseOver : MonoBehaviour {

	private Vector3 deltaScale;
	private bool iEnter;
	
	public Button_MouseOver(){
	    iEnter = false;
	}

	public void Start(){
	    // The step is measured once. Scale (2, 1, 1) gives (0.1, 0.05, 0.05), so enter and exit
	    // add and subtract the same amount and return the exact original size.
	    deltaScale = gameObject.transform.localScale * 0.05f;
	}
	
	public void OnMouseEnter(){
  	  GlSingleton gl = GlSingleton.I();
	    if( !gl.Cont("ButtonsBusy") || !gl.GetBoolean("ButtonsBusy") ) { 
	        iEnter = true;                             
	        gameObject.transform.localScale += deltaScale;
            ((SoundUtils) GlSingleton.I().Get("SoundUtils")).PlaySound(gameObject, "ButtonOverSound");
	      }  
    }
    
	public void OnMouseExit(){  
	    if( iEnter ) {
		    iEnter = false;                            
	        gameObject.transform.localScale -= deltaScale;
	    }
    }
}
