/*
 * Applies hover growth to a list of objects. Start stores 5% of each scaleObjects entry's starting
 * scale in a Hashtable keyed by the object. Enter adds every stored step, and exit subtracts them
 * when iEnter shows the enter was accepted. Start also makes sure this object has an AudioSource
 * that doesn't play on awake and a MeshCollider.
 */
using UnityEngine;
using System.Collections;
// Button_MouseOverEx.cs
// Button_MouseOverEx увеличивает объекты при наведении мыши

[System.Serializable]
public class Button_MouseOverEx : MonoBehaviour {

    /// <summary>
    /// Entries must be GameObjects, since Start's foreach casts each one. The same object listed
    /// twice makes Hashtable.Add throw.
    /// </summary>
    public UnityScript.Lang.Array scaleObjects;   // объекты для переключения кнопок
	private Hashtable deltaScale;
	private Vector3 ds;        
	private bool iEnter;
	
	public Button_MouseOverEx() {
         scaleObjects = new UnityScript.Lang.Array();
		 iEnter = false;
	}

	public void Start(){
	    // Steps are taken from starting scales, so repeated enter/exit cycles don't drift.
	    deltaScale = new Hashtable();
        foreach( GameObject go in scaleObjects ) {
	       deltaScale.Add(go, go.transform.localScale * 0.05f);
        }
        
            AudioSource audio = (AudioSource) gameObject.GetComponent("AudioSource");
            // Added only when absent, so an existing AudioSource is reused.
            if( !audio ) audio = (AudioSource) gameObject.AddComponent("AudioSource");
            gameObject.audio.playOnAwake = false;
        
            MeshCollider	mc = (MeshCollider) gameObject.GetComponent("MeshCollider");
            // Unity sends OnMouseEnter and OnMouseExit only to objects with a collider, so one is
            // added if missing.
            if( !mc ) mc = (MeshCollider) gameObject.AddComponent("MeshCollider");
            
	}
	
	public void OnMouseEnter(){
  	  GlSingleton gl = GlSingleton.I();
	    if( !gl.Cont("ButtonsBusy") || !gl.GetBoolean("ButtonsBusy") ) { 
	        iEnter = true;            
            ((SoundUtils) GlSingleton.I().Get("SoundUtils")).PlaySound(gameObject, "ButtonOverSound");
            
            // Iterates the table's keys rather than scaleObjects, so entries added after Start are
            // never scaled.
            foreach( GameObject go in deltaScale.Keys ) {
    	       ds = (Vector3) deltaScale[go];
    	       go.transform.localScale += ds;
            }

	      }  
    }
    
	public void OnMouseExit(){  
	    // The guard keeps exit from subtracting steps that were never added.
	    if( iEnter ) {
		    iEnter = false;
            foreach( GameObject go in deltaScale.Keys ) {
    	       ds = (Vector3) deltaScale[go];
    	       go.transform.localScale -= ds;
            }
	    }
    }
}
