/*
 * A level button for the arcade menu. While enabled it carries a MeshCollider for mouse events and
 * an AudioSource that does not play on awake. It grows by five percent on hover, and a click plays
 * a sound and hands its level number to ConfigArcade.SetCursor.
 */
using UnityEngine;
	
	[System.Serializable]
	public class Button_ArcadeLevelSelect:MonoBehaviour{
		public Vector3 ds;
		public int level;
		public Button_ArcadeLevelSelect() {
		}
		public void  OnEnable (){
			Component coll = gameObject.GetComponent("MeshCollider");
			if(!coll)gameObject.AddComponent("MeshCollider");
			AudioSource audio = gameObject.GetComponent("AudioSource") as AudioSource;
			if(!audio)audio = gameObject.AddComponent("AudioSource") as AudioSource;
			gameObject.audio.playOnAwake = false;
			
			//scale animation
			ds = transform.localScale*0.05f;
		}
		public void  OnDisable (){
			Component audio = gameObject.GetComponent("AudioSource") as AudioSource;
			if(!audio) Destroy(audio);
			Component coll = gameObject.GetComponent("MeshCollider");
			if(coll) Destroy(coll);
		}
		public void  OnMouseEnter (){
			transform.localScale+=ds;
		}
		public void  OnMouseExit (){
			transform.localScale-=ds;
		}
		public void  OnMouseDown (){
			(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(gameObject, "ButtonClickSound");
			(GlSingleton.I().Get("ConfigArcade") as ConfigArcade).SetCursor(gameObject, level);
		}
	}
