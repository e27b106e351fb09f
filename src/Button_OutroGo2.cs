using UnityEngine;
// Button_OutroGo2.cs
// Button_OutroGo2 присоединен к кнопке-Далее

[System.Serializable]
public class Button_OutroGo2 : MonoBehaviour {

		public void OnMouseDown(){
		 if( Interface.CheckActive(gameObject) ) {  // для самостоятельного управления подсветкой В КОРУТИНЕ !  
		    OutroGo2();
		 }
		}
		
		public void OutroGo2(){
		// Shows character names, restores the standard background and menu music, then opens
		// StateOutro2.
		GlSingleton.I().Set("ButtonsBusy", true); // занято 
		// звук щелчка                                        
        ((SoundUtils) GlSingleton.I().Get("SoundUtils")).PlaySound(gameObject, "ButtonClickSound");
		// показываем имена персонажей
			Msg.Call(@"ShowPersonsComplete");
			
		// ставим фоновую музыку и стандартный фон
		 GlSingleton.I().ReReg("LoadedBackground", "Background_14_Stump");
		 // ReReg swaps the registered background and music names, so later loads use the menu
		 // versions.
		 GlSingleton.I().ReReg("LoadedMusic", "MenuMusic");
			// Показыавем привет, пользователь
			MenuManager mmanager = (MenuManager) GlSingleton.I().Get("MenuManager");
			 mmanager.StartCoroutine( mmanager.ShowWindow("StateOutro2") ); 
			}
}
