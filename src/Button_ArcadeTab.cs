/*
 * A tab button for the arcade menu. On hover it plays a sound, enlarges each object in
 * scaleObjects and raises each object in moveObjects, and exit undoes this. A click undoes the
 * hover and asks ConfigArcade to show its tab for the selected level. Start turns both arrays into
 * tables of per-object deltas, so later changes to the arrays are not picked up.
 */
using UnityEngine;
using System.Collections;

using UnityScript.Lang;
	
	[System.Serializable]
	public class Button_ArcadeTab:MonoBehaviour{
		public int tab;
		public Array scaleObjects;
		public Array moveObjects;
		/// <summary>
		/// Maps each GameObject to its fixed delta; Hashtable.Add throws on a duplicate key, so an
		/// object may appear only once in each array.
		/// </summary>
		private Hashtable deltaScale;
		private Hashtable deltaMove;
		private Vector3 ds;
		/// <summary>
		/// Set on enter and cleared on exit, so the exit undo runs only after an enter has applied
		/// the deltas.
		/// </summary>
		private bool mouseenter;
		public Button_ArcadeTab() {
			scaleObjects = new Array();
			moveObjects = new Array();
			mouseenter = false;
		}
		public void  Start (){
			deltaScale = new Hashtable();
			deltaMove = new Hashtable();
			
			foreach(GameObject load in scaleObjects)
				deltaScale.Add(load, load.transform.localScale*0.05f);
			
			foreach(GameObject load in moveObjects)
				deltaMove.Add(load, load.transform.localScale*0.01f);

			AudioSource audio = gameObject.GetComponent("AudioSource") as AudioSource;
			if(!audio)audio = gameObject.AddComponent("AudioSource") as AudioSource;
			gameObject.audio.playOnAwake = false;
			
			MeshCollider collider = gameObject.GetComponent("MeshCollider") as MeshCollider;
			if(!collider)collider = gameObject.AddComponent("MeshCollider") as MeshCollider;
		}
		public void  OnMouseEnter (){
			(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(gameObject, "ButtonOverSound");
			
			foreach(GameObject load in deltaScale.Keys){
				ds = (Vector3)deltaScale[load];
				load.transform.localScale+=ds;
			}
			
			foreach(GameObject load in deltaMove.Keys){
				ds = (Vector3)deltaMove[load];
				Vector3 pos = load.transform.position;
				pos.y += ds.y;
				load.transform.position = pos;
			}
			
			mouseenter = true;
		}
		public void  OnMouseExit (){
			if(mouseenter){
				foreach(GameObject load in deltaScale.Keys){
					ds = (Vector3)deltaScale[load];
					load.transform.localScale-=ds;
				}
				
				foreach(GameObject load in deltaMove.Keys){
					ds = (Vector3)deltaMove[load];
					Vector3 pos = load.transform.position;
					pos.y -= ds.y;
					load.transform.position = pos;
				}
				
				mouseenter = false;
			}
		}
		public void  OnMouseDown (){
			(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(gameObject, "ButtonClickSound");
			
			// A click undoes the hover and clears mouseenter, so a later exit does not undo it a
			// second time.
			OnMouseExit();
			
			(GlSingleton.I().Get("ConfigArcade") as ConfigArcade).ShowTab(tab, GlSingleton.I().GetInt("SelectedLevel"));
		}
	}
