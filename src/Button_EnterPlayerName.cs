/*
 * Keeps the player's name text and, in Start, looks up the SpriteTextMesh on the scene object
 * "PlayerText". A click plays the click sound and, when logging is on, prints the current name.
 * strname starts empty, and nothing in this class writes to it.
 */
using UnityEngine;
// Button_EnterPlayerName.cs
// Button_EnterPlayerName ввод имени игрока

[System.Serializable]
public class Button_EnterPlayerName : MonoBehaviour {

		public string strname;
		public bool cursor;
		public SpriteTextMesh nameMesh;
		/// <summary>
		/// deltatime is set to 0.25 in the constructor.
		/// </summary>
		public float nexttime, deltatime;
		
		public Button_EnterPlayerName(){
		    strname = string.Empty;
		    deltatime = 0.25f;
		}
		
		public void Start(){
			GameObject mesh = GameObject.Find("PlayerText");
			nameMesh = mesh.GetComponent("SpriteTextMesh") as SpriteTextMesh;
		}

		public void OnMouseDown(){
			// звук щелчка                                        
           ((SoundUtils) GlSingleton.I().Get("SoundUtils")).PlaySound(gameObject, "ButtonClickSound");
           
			if(Stat.isLog) Debug.Log("strname: " + strname);
		}

}
