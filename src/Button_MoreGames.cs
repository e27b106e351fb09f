/*
 * Opens an external link on click while the menuName window is the active modal and CheckActive
 * passes. linkName is a settings key, and if settings lack it, only the click sound plays. Start
 * adds a ButtonParticles component. Hover switches its emission on when buttons aren't busy, and
 * iEnter lets exit switch it off only after a matching enter.
 */
using UnityEngine;
// Button_MoreGames.cs
// Button_MoreGames присоединен к кнопке-еще игры

[System.Serializable]
public class Button_MoreGames : MonoBehaviour {

		public string menuName;
		public string linkName;
		/// <summary>
		/// True only between an accepted enter and the following exit, so exit never stops
		/// particles that enter didn't start.
		/// </summary>
		public bool iEnter;
		public ButtonParticles butParts;
		
		private MenuManager mmanager;
		
		public Button_MoreGames(){
		    iEnter = false;
		}
		
		// инициализация
		public void Start(){
		    mmanager = (MenuManager) GlSingleton.I().Get("MenuManager");
		    // A new ButtonParticles is added in Start, so butParts exists before any hover.
		    butParts = ( ButtonParticles ) gameObject.AddComponent(typeof(ButtonParticles));
		}
		
		
		public void OnMouseDown(){
           if( mmanager.CheckActiveModal( menuName ) ) Action();
		}
		
	public void OnMouseEnter(){
  	  GlSingleton gl = GlSingleton.I();
	    // A missing ButtonsBusy entry counts as not busy.
	    if( !gl.Cont("ButtonsBusy") || !gl.GetBoolean("ButtonsBusy") ) { 
	        iEnter = true;
	        butParts.ParticlesEmit(true);
	      }  
    }
    
	public void OnMouseExit(){
	    if( iEnter ) {
		    iEnter = false;
		    butParts.ParticlesEmit(false);
		}
    }

		public void Action(){
		 if( Interface.CheckActive(gameObject) ) {	
			// звук щелчка                                        
           ((SoundUtils) GlSingleton.I().Get("SoundUtils")).PlaySound(gameObject, "ButtonClickSound");
           if ( GlSingleton.I().ContSettings( linkName ) )
                GlSingleton.I().GoToURL( 
                    GlSingleton.I().GetSettingsString( linkName ) );
           }
		}

}
