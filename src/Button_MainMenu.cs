/*
 * Returns to the main menu. OnMouseDown returns IEnumerator, so Unity runs it as a coroutine and
 * it can wait. It clears BreakGamePlay, saves config, shows MenuMain, waits one second, then hides
 * the background only if MenuMain is the active main window, sends GameModeOff and deactivates GA.
 */
using UnityEngine;
using System.Collections;
// Button_MainMenu.cs
// Button_MainMenu переходим в Главное меню

[System.Serializable]
public class Button_MainMenu : MonoBehaviour {
	
	private Vector3 deltaScale;

	public IEnumerator OnMouseDown(){
	 if( Interface.CheckActive(gameObject) ) {  // для самостоятельного управления подсветкой В КОРУТИНЕ ! 
		GlSingleton.I().Set("ButtonsBusy", true); // занято
		GlSingleton.I().Set("BreakGamePlay", false);
		// звук щелчка
           ((SoundUtils) GlSingleton.I().Get("SoundUtils")).PlaySound(gameObject, "ButtonClickSound");
		
		((LevelUtils) GlSingleton.I().Get("LevelUtils")).StartCoroutine( ((LevelUtils) GlSingleton.I().Get("LevelUtils")).SaveCfg() ); 

			MenuManager mmanager = (MenuManager) GlSingleton.I().Get("MenuManager");
			mmanager.StartCoroutine( mmanager.ShowWindow( "MenuMain" ) );
		
		// Gives the ShowWindow coroutine a second before the CheckActiveMain test. If another
		// window became main meanwhile, the background stays.
		yield return new WaitForSeconds( 1.0f );
		 	// код убирания фона
		    if( mmanager.CheckActiveMain( "MenuMain" ) )
		        ((BackgroundManager) GlSingleton.I().Get("BackgroundManager")).HideBG();
		    
		    Msg.Call("GameModeOff");

		    GlSingleton.I().GetGA().StartCoroutine( GlSingleton.I().GetGA().Active(false)	);

           }
		}
        
}
