/*
 * Toggles full-screen mode on click. The diam object's active flag is both the on/off indicator
 * and the requested state. It is flipped first, then passed to GraphicUtils.ChangeRes together
 * with the registry's Edit value and the AsDesk config flag.
 */
using UnityEngine;
// Button_FullScreen.cs
// Button_FullScreen переключает полноэкранный режим

[System.Serializable]
public class Button_FullScreen : MonoBehaviour {
		
		public GameObject diam;
		
		public void OnMouseDown(){
		 if( Interface.CheckActive(gameObject) ) {  // для самостоятельного управления подсветкой В КОРУТИНЕ !  
			// включить/выключить Fullscreen
			
			diam.active = !diam.active;
			
			// diam was flipped just above, so ChangeRes receives the new state, not the old one.
			GraphicUtils gu = (GraphicUtils) GlSingleton.I().Get("GraphicUtils");
            gu.StartCoroutine( gu.ChangeRes( 
               diam.active , (bool) GlSingleton.I().Get("Edit"), 
               GlSingleton.I().GetConfigBoolean("AsDesk") 
               ) );
                                                                            
            ((SoundUtils) GlSingleton.I().Get("SoundUtils")).PlaySound(gameObject, "ButtonClickSound");
           }
		}
}
