/*
 * Runs the logo screen. Start registers the main camera, sets the resolution and fades the "Logo"
 * object in. A click makes Update start DoDestroy, which fades out, unregisters the camera after
 * half a second and loads scene index 1.
 */
using UnityEngine;
using System.Collections;
	
	[System.Serializable]
	public class Logo:MonoBehaviour{
		public GameObject lg;
		public FadeInOut fio;
		public bool iDestroy;
		public Logo() {
			iDestroy = false;
		}
		public void  Start (){
			GlSingleton.I().Reg("Camera", Camera.main);
			GraphicUtils gui = GlSingleton.I().Get("GraphicUtils") as GraphicUtils;
			// The cast unboxes the registry value, so "Edit" must hold a bool.
			gui.StartCoroutine(gui.ChangeRes(true, (bool)GlSingleton.I().Get("Edit"), 
				GlSingleton.I().GetConfigBoolean("AsDesk")  ));
			lg = GameObject.Find("Logo");
			fio = lg.AddComponent("FadeInOut") as FadeInOut;
			fio.Go(1, 500, 1, 99999);
		}
		public void  Update (){
			if(iDestroy)
				StartCoroutine(DoDestroy());
		}
		public IEnumerator  DoDestroy (){
			fio.Go(1, 10, 10, 500);
			yield return new WaitForSeconds(0.5f);
			GlSingleton.I().Del("Camera");
			Application.LoadLevel(1);
		}
		public void  OnMouseDown (){
			iDestroy = true;
		}
	}
