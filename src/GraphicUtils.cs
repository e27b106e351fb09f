/*
 * Switches the game between fullscreen and windowed modes, picks a render resolution, and re-fits
 * the main camera so the scene keeps a 4:3 horizontal scale. Update polls config each frame. When
 * the configured fullscreen flag no longer matches the real window, it starts the ChangeRes
 * coroutine. ChangeRes applies the resolution and waits one frame. It then writes the resulting
 * flags back to config and re-registers the camera's pixel rect. SetSpriteAtlas attaches or
 * refreshes an atlas component on a renderer.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class GraphicUtils : MonoBehaviour
{
public Matrix4x4 originalProjection;
/// <summary>
/// Screen resolution captured at construction; later used as the reference size for fullscreen
/// choices.
/// </summary>
private Resolution old;

public GraphicUtils () {
	old=Screen.currentResolution;
}

	/// <summary>
	/// Static, so it blocks overlapping ChangeRes runs from any instance while one is waiting its
	/// frame.
	/// </summary>
	private static bool settingInProcess=false;

	public void Start ()
	{
	}

	public void Update ()
	{
		CheckAltEnter ();
	}

	/// <summary>
	/// The branch only runs when config and Screen.fullScreen differ, so !newvalue equals the real
	/// fullscreen state. The layout is rebuilt for the mode the window is actually in, and that
	/// value is written back to config.
	/// </summary>
	private void CheckAltEnter ()
	{
		if (GlSingleton.I ().Cont ("Config") && GlSingleton.I ().Cont ("Edit")) {
			var newvalue=GlSingleton.I ().GetConfigBoolean ("FullScreen");
			if ((newvalue != Screen.fullScreen) && !Application.isEditor) {

				if (Stat.isLog) Debug.Log ("Hooked Alt+Enter");
				StartCoroutine (ChangeRes (!newvalue,(bool)(GlSingleton.I ().Get ("Edit")),GlSingleton.I ().GetConfigBoolean ("AsDesk")));
			}
		}
	}

	private void ScrInfo (string prefix)
	{
		var s = Screen.currentResolution;
		var c=(Camera)(GlSingleton.I ().Get ("Camera"));
		var info = prefix + ". Screen: " + s.width + "x" + s.height + "x" + s.refreshRate +
			". Window: " + Screen.width + "x" + Screen.height +
			". Fullscreen = " + Screen.fullScreen;

		// Camera scale logs the projection's height/width factor ratio, which is the effective
		// horizontal aspect.
		if (!!c) {
			var mtx=c.projectionMatrix;
			info += ". Camera scale: " + mtx[1,1] + " / " + mtx[0,0]
			        + " = " + (mtx[1,1] / mtx[0,0])
			        + ". Camera rect: " + c.rect + ". Screen rect: " + c.pixelRect;
		}
		if (Stat.isLog) Debug.Log(info);
	}

	public IEnumerator ChangeRes (bool full,bool edit,bool asDesk)
	{

		// When a change is already in progress the call does nothing and just ends.
		if (!settingInProcess) {
		settingInProcess=true;

		Resolution prefSet = Screen.currentResolution;
		float asp=0;
		int H=WinAPI.DeskH();
		int W=WinAPI.DeskW();
		if (Stat.isLog) Debug.Log ("Requested full:"+full+" edit:"+edit+" desk:"+asDesk+" clientWidth:"+W+" clientHeight:"+H);

		if (asDesk && full) {
			prefSet=old;
		} else {

		// The largest of 480, 600 or 768 that fits the reference height is used, keeping its
		// aspect. For example, 1920x1080 gives 768 and width round(768*1.7778)=1365.
		if (full) {
			if (old.height >= 480) prefSet.height=480;
			if (old.height >= 600) prefSet.height=600;
			if (old.height >= 768) prefSet.height=768;
			asp=(1f*old.width/old.height);
		} else {
			// Windowed mode picks a height strictly below the desktop height and forces 4:3. For a
			// 900-high desktop this gives 1024x768.
			if (H>480) prefSet.height=480;
			if (H>600) prefSet.height=600;
			if (H>768) prefSet.height=768;
			asp=(1f*4/3);
		}

		// Edit mode overrides either aspect with 16:10, so a height of 768 becomes 1229.
		if (edit) asp=(1f*16/10);

		prefSet.width=Mathf.RoundToInt(prefSet.height*asp);
		}

		if (Stat.isLog) Debug.Log("Selected resolution: "+prefSet.width+"x"+prefSet.height);

	    ScrInfo("Old view");

		Screen.SetResolution(prefSet.width,prefSet.height,full);
		yield return null;

		// Screen size is read after one frame, because the applied size can differ from the
		// request.
		prefSet.width=Screen.width;
		prefSet.height=Screen.height;

		var hash=GlSingleton.I ().GetConfig ();

		if (hash.Contains ("AsDesk")) hash ["AsDesk"]=asDesk;
		else hash.Add ("AsDesk",asDesk);

		if (hash.Contains ("FullScreen")) hash ["FullScreen"]=full;
		else hash.Add ("FullScreen",full);

		GlSingleton.I ().ReReg ("Edit",edit);

		var cam=GlSingleton.I().Get("Camera") as Camera;
        var bcam=GlSingleton.I().Get("BackCamera") as GameObject;
        var view="";
		if (!!cam) {
			var pRect = new Rect ();
			originalProjection = cam.projectionMatrix;
			asp = (1F * prefSet.width) / prefSet.height;
			var m = new Matrix4x4 ();
			m = originalProjection;
			// The horizontal factor is forced to 3/4 of the vertical one, giving a fixed 4:3 field
			// of view.
			m [0, 0] = m [1, 1] * 3F / 4;
			// On a wide screen the viewport is narrowed and centred. At 1365x768, f is about 0.75,
			// so the rect starts at 0.125. The back camera is switched on to cover the side bars.
			if (!edit) if (asp > (4F / 3F)) {
					float f = prefSet.height * 4F / 3 / prefSet.width;
					pRect = new Rect ((1 - f) * 0.5f, 0, f, 1);
                    if (bcam) bcam.active=true;
                    view="wide";
                    
				} else if (asp == 4F / 3F) {
				pRect = new Rect (0F, 0F, 1F, 1F);
                if (bcam) bcam.active=false;
                view="normal";
			} else { 
				pRect = new Rect (0F, 0F, 1F, 1F);
                if (bcam) bcam.active=false;
                view="narrow";
			} else {
				// In edit mode the projection stretches to the full aspect instead of
				// pillarboxing.
				if (asp > (4F / 3F))
					m [0, 0] = m [1, 1] / asp; 
			      pRect = new Rect (0F, 0F, 1F, 1F);
                if (bcam) bcam.active=false;
                view="editor";
			}

			cam.projectionMatrix=m;

		

			cam.rect=pRect;

			GlSingleton.I().ReReg("ScreenRect",cam.pixelRect);

		}
		ScrInfo(("New view (detect as "+view+")"));
		settingInProcess=false;
		}
		yield break;
	}

	/// <summary>
	/// Logs the screen state at one, two and three seconds after it is started.
	/// </summary>
	public IEnumerator LaterInfo ()
	{
		yield return new WaitForSeconds (1);
		ScrInfo ("After 1 sec work");
		yield return new WaitForSeconds (1);
		ScrInfo ("After 2 sec work");
		yield return new WaitForSeconds (1);
		ScrInfo ("After 3 sec work");
		yield break;
	}

	// Set Texture atlas
	public void SetSpriteAtlas (GameObject go,int texweight,int texheight,int num,bool clamp)
	{

		// if is level shader
		if (go.renderer.material.shader.name == "Simple/Level") {
			// look at SpriteAtlasTextureMask
			SpriteAtlasTextureMask sm=null;
			// An existing component is only refreshed through SetAtlasTexture. A newly added one
			// gets the fields set without that call.
			sm= go.GetComponent("SpriteAtlasTextureMask") as SpriteAtlasTextureMask;
			// add and register component
			if (!sm) {
				sm=go.AddComponent("SpriteAtlasTextureMask") as SpriteAtlasTextureMask;
				sm.texWidth=texweight;
				sm.texHeight=texheight;
				sm.sprite=num;
				sm.clamp=clamp;
			} else {
				// reinit
				sm.texWidth=texweight;
				sm.texHeight=texheight;
				sm.sprite=num;
				sm.clamp=clamp;
				sm.SetAtlasTexture();
			}
		} else {
			// register sprite atlas texture
			SpriteAtlasTexture tm=null;
			tm= go.GetComponent("SpriteAtlasTexture") as SpriteAtlasTexture;
			// add and register component
			if (!tm) {
				tm=go.AddComponent("SpriteAtlasTexture") as SpriteAtlasTexture;
				tm.texWidth=texweight;
				tm.texHeight=texheight;
				tm.sprite=num;
				tm.clamp=clamp;
			} else {
				// reinit
				tm.texWidth=texweight;
				tm.texHeight=texheight;
				tm.sprite=num;
				tm.clamp=clamp;
				tm.SetAtlasTexture();
			}
		}

	}

	// Main
	public void Main ()
	{

	}

}
