/*
 * Shows a cursor effect over a card while the pointer is on it, unless ConsoleCoin.followCursor is
 * set. Objects whose names end in "Left" get inv false and all others get true. The cursor is
 * destroyed on exit or disable.
 */
using UnityEngine;
	[System.Serializable]
	public class Button_CardHO:MonoBehaviour{
		private GameObject cursor;
		private Cursor_HO cursScript;
		public Button_CardHO() {
		}
		public void  OnMouseEnter (){
			ConsoleCoin chs = GlSingleton.I().GetHO().coinManager as ConsoleCoin;
			if(!ConsoleCoin.followCursor){
				cursor = Instantiate(Resources.Load("Effect/Cursor2_prefab") as GameObject) as GameObject;
				cursor.name = "Cursor2";
				cursScript = (Cursor_HO)cursor.GetComponent("Cursor_HO");
				if(gameObject.name.EndsWith("Left"))
					cursScript.inv = false;
				else
					cursScript.inv = true;
			}
		}
		public void  OnMouseExit (){
			Destroy(cursor);
		}
		public void  OnDisable (){
			Destroy(cursor);
		}
	}
