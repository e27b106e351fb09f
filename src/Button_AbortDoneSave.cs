/*
 * Closes the modal menu named by menuName on a click, or on Escape, Enter or Space while that menu
 * is the active modal. When Interface.CheckActive accepts the button, it marks buttons busy, saves
 * the config, hides the window and restarts the clock.
 */
using UnityEngine;
	[System.Serializable]
	public class Button_AbortDoneSave:MonoBehaviour{
		public string menuName;
		private MenuManager mmanager;
		public Button_AbortDoneSave() {
		}
		public void  Start (){
			mmanager = GlSingleton.I().Get("MenuManager") as MenuManager;
		}
		public void  Update (){
			if(mmanager.CheckActiveModal(menuName))
			if((Input.GetKeyDown(KeyCode.Escape))||(Input.GetKeyDown(KeyCode.Return))||(Input.GetKeyDown(KeyCode.KeypadEnter))||(Input.GetKeyDown(KeyCode.Space)))HideMenu();
		}
		public void  OnMouseDown (){
			HideMenu();		
		}
		/// <summary>
		/// Raycasts from the registered camera through the mouse and samples the texture that was
		/// hit. For example, texture coordinate (0.5, 0.25) on a 256×128 texture reads pixel (128,
		/// 32). No hit, or a fully transparent pixel, gives false.
		/// </summary>
		public bool  CheckAlpha (){
			Camera cam = GlSingleton.I().Get("Camera") as Camera;
			RaycastHit hit;
		if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit)) {
			Vector2 pos = hit.textureCoord;
			Renderer rend = hit.collider.renderer;
			Texture2D tex = rend.material.mainTexture as Texture2D;
			pos.x *= tex.width;
			pos.y *= tex.height;
			Color col = tex.GetPixel((int)pos.x, (int)pos.y);

			if(col.a==0) return false;
			else return true;
		} else return false;
		}
		public void  HideMenu (){
			if(Interface.CheckActive(gameObject)){
				GlSingleton.I().Set("ButtonsBusy", true);
				(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(gameObject, "ButtonClickSound");
				(GlSingleton.I().Get("LevelUtils")as LevelUtils).StartCoroutine((GlSingleton.I().Get("LevelUtils")as LevelUtils).SaveCfg());
				mmanager.StartCoroutine(mmanager.HideWindow(menuName));
				Msg.Call("TimeStart");
			}
		}
	}
