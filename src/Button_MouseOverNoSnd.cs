/*
 * Hover growth without sound. Entering while buttons aren't busy grows the object by 5% of its
 * starting scale. Exiting removes that step only if the enter was accepted.
 */
using UnityEngine;
// Button_MouseOverNoSnd.cs
// Button_MouseOverNoSnd увеличивает кнопку при наведении мыши без звука

[System.Serializable]
public class Button_MouseOverNoSnd : MonoBehaviour {

	private Vector3 deltaScale;
	private bool iEnter;
	
	public Button_MouseOverNoSnd(){
	    iEnter = false;
	}

	public void Start(){
	    // Measured once in Start, so enter and exit use the same step and restore the exact scale.
	    deltaScale = gameObject.transform.localScale * 0.05f;
	}
	
	public void OnMouseEnter(){
	    // A missing ButtonsBusy entry counts as not busy.
	    if( !GlSingleton.I().Cont("ButtonsBusy") || !GlSingleton.I().GetBoolean("ButtonsBusy") ) { 
	        iEnter = true;                             
	        gameObject.transform.localScale += deltaScale;
	      }  
    }
    
	public void OnMouseExit(){  
	    if( iEnter ) {
		    iEnter = false;                            
	        gameObject.transform.localScale -= deltaScale;
	    }
    }
}
