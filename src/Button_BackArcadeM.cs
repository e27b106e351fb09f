/*
 * On a click accepted by Interface.CheckActive, returns to the "MenuArcadeM" window after marking
 * buttons busy and playing the click sound.
 */
using UnityEngine;
	
	[System.Serializable]
	public class Button_BackArcadeM:MonoBehaviour{
		private Vector3 deltaScale;
		public Button_BackArcadeM() {
		}
		public void  OnMouseDown (){
			if(Interface.CheckActive(gameObject)){
				//set busy
				GlSingleton.I().Set("ButtonsBusy", true);
				//play click
				(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(gameObject, "ButtonClickSound");
	
				MenuManager menuman = GlSingleton.I().Get("MenuManager") as MenuManager;
				menuman.StartCoroutine(menuman.ShowWindow("MenuArcadeM"));
			}
		}
	}
