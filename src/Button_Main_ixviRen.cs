using UnityEngine;
// Button_Main_ixviRen.cs
// Button_Main_ixviRen - Выход из игры для ixviRen

[System.Serializable]
public class Button_Main_ixviRen : MonoBehaviour {
		
		public void OnMouseDown(){
        // The store URL opens only if both the Zenrivo flag and ZenrivoUrl are in settings; the game
        // quits in every case.
        if( GlSingleton.I().GetSettingsBoolean("Zenrivo") &&
            GlSingleton.I().ContSettings("ZenrivoUrl") ){
		    if(Stat.isLog) Debug.Log("Close game and go to ixviRen url");
            GlSingleton.I().GoToURL(GlSingleton.I().GetSettingsString("ZenrivoUrl"));
        }
        Application.Quit();
		}
}
