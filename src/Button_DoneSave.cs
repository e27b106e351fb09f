/*
 * Closes a modal options window and saves the configuration. It fires when this object is clicked,
 * or when Escape, Return, keypad Enter or Space is pressed while the window named by menuName is
 * the active modal. Start fetches the MenuManager from the global registry, so Update and HideMenu
 * rely on Start having run first. Closing marks buttons busy, plays a click, starts the LevelUtils
 * config-save coroutine and then the window-hide coroutine.
 */
using UnityEngine;
// Button_DoneSave.cs
// Button_DoneSave save config after changing options

[System.Serializable]
public class Button_DoneSave : MonoBehaviour {
							
		/// <summary>
		/// Window name passed to MenuManager both for the active-modal check and for hiding.
		/// </summary>
		public string menuName;
		
		private MenuManager mmanager;
		
		public void Start(){
		    mmanager = (MenuManager) GlSingleton.I().Get("MenuManager");
		}
		
		public void Update () {
		  // Keys count only while this window is the active modal, so key presses in other windows
		  // don't close it or save.
		  if( mmanager.CheckActiveModal( menuName ) ) {	  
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
		    this.HideMenu();
		}
		
		/// <summary>
		/// Casts a ray from the registered camera through the mouse and returns false on a miss or
		/// a fully transparent texel. Texture coordinates in 0..1 are scaled to pixels, e.g. (0.5,
		/// 0.25) on a 256x128 texture reads pixel (128, 32).
		/// </summary>
		public bool CheckAlpha(){
			Camera pcam = (Camera)GlSingleton.I().Get("Camera");
			RaycastHit hit = new RaycastHit();
			if ( !Physics.Raycast( pcam.ScreenPointToRay( Input.mousePosition ), out hit ) ) {
				return false;
			}
			Vector2 lov = hit.textureCoord;
			Renderer er = hit.collider.renderer;
			Texture2D myTexture = (Texture2D)er.material.mainTexture;	
			lov.x *= myTexture.width; lov.y *= myTexture.height;						
			Color alpha = myTexture.GetPixel( (int) lov.x, (int) lov.y );
			if( alpha.a == 0 ) return false;
			return true;
		}
		
		public void HideMenu(){   
		// Sets ButtonsBusy before the coroutines so the hover scripts ignore the pointer. Save and
		// hide start in the same frame, and neither waits for the other.
		if( Interface.CheckActive(gameObject) ) {  // для самостоятельного управления подсветкой В КОРУТИНЕ !
            GlSingleton.I().Set("ButtonsBusy", true);
			// звук щелчка                                        
            ((SoundUtils) GlSingleton.I().Get("SoundUtils")).PlaySound(gameObject, "ButtonClickSound");
            ((LevelUtils) GlSingleton.I().Get("LevelUtils")).StartCoroutine( ((LevelUtils) GlSingleton.I().Get("LevelUtils")).SaveCfg() ); 
            mmanager.StartCoroutine( mmanager.HideWindow(menuName) );
			}
		}
}
