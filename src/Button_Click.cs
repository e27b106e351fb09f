/*
 * Plays the click sound and sends the "Butterfly" message, which ButterflyStars listens for.
 */
using UnityEngine;
	
	[System.Serializable]
	public class Button_Click:MonoBehaviour{
		public Button_Click() {
		}
		public void  OnMouseDown (){
			(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(gameObject, "ButtonClickSound");
			Msg.Call("Butterfly");
		}
	}
