/*
 * Builds the window named MenuAbort at runtime. Start finds its parts under "M_Abort" by scene
 * path, attaches button and slider components, and wires each slider's diam, border and arrow
 * objects to one another. Each control is registered with Interface under one of the names in
 * listStartInterface. An InterfaceState sent to this object is rebroadcast as an "InterfaceEvent"
 * for each of those names, and a global "ForcedHide" quickly hides MenuAbort through MenuManager.
 */
using System;
using UnityEngine;

[Serializable]
public class ConfigAbort : MonoBehaviour
{
	public string[] listStartInterface;
	
	public ConfigAbort()
	{
		// These four names match the ones passed to Interface.Add in Start.
		listStartInterface = new string[]{"iAbortDoneSave", "iAbortMainMenu", "iAbortSndEffect", "iAbortSndMusic"};
	}
	
	public void OnEnable()
	{
		Msg.AddListener(gameObject, "InterfaceState", new MsgDelegate1(InterfaceState));
		Msg.AddListener("ForcedHide", new MsgDelegate(ForcedHide));
	}
	
	public void OnDisable()
	{
		Msg.RemoveListener(gameObject, "InterfaceState", new MsgDelegate1(InterfaceState));
		Msg.RemoveListener("ForcedHide", new MsgDelegate(ForcedHide));
	}
	
	public void InterfaceState(object st)
	{
		// One event per listed name, each carrying "ConfigQuit" and the same state value.
		for (int i = 0; i < listStartInterface.Length; i++)
		{
			string interfaceName = listStartInterface[i];
			Msg.Call("InterfaceEvent", "ConfigQuit", interfaceName, st);
		}
	}
	
	public void ForcedHide()
	{
		((MenuManager)GlSingleton.I().Get("MenuManager")).HideWindowQuick("MenuAbort");
	}
	
	public void Start()
	{
		// Registers the window object itself under "iMenuAbort", separately from its controls.
		Interface.Add(gameObject, "iMenuAbort");
		GlSingleton singleton = GlSingleton.I();
		GameObject borderSounds = null;
		GameObject diam = null;
		Button_MouseOverEx buttonOver = null;
		GameObject border = null;
		AnimatedTexturePingPong animTxrDiam = null;
		// First button: hover scaling on the border and its "Button_Resume" label, plus a
		// Button_AbortDoneSave bound to "MenuAbort".
		borderSounds = GameObject.Find("M_Abort/Border_Button01");
		buttonOver = (Button_MouseOverEx)borderSounds.AddComponent("Button_MouseOverEx");
		buttonOver.scaleObjects.Add(borderSounds);
		buttonOver.scaleObjects.Add(GameObject.Find("M_Abort/Button_Resume"));
		Button_AbortDoneSave abortDoneSave = (Button_AbortDoneSave)borderSounds.AddComponent("Button_AbortDoneSave");
		abortDoneSave.menuName = "MenuAbort";
		Interface.Add(borderSounds, "iAbortDoneSave");
		borderSounds = GameObject.Find("M_Abort/Border_Button02");
		buttonOver = (Button_MouseOverEx)borderSounds.AddComponent("Button_MouseOverEx");
		buttonOver.scaleObjects.Add(borderSounds);
		buttonOver.scaleObjects.Add(GameObject.Find("M_Abort/Button_Menu"));
		Button_MainMenu menu = (Button_MainMenu)borderSounds.AddComponent("Button_MainMenu");
		Interface.Add(borderSounds, "iAbortMainMenu");
		// The result of Reg is cast back and used directly, so each slider part is both registered
		// in GlSingleton and kept locally for wiring.
		diam = (GameObject)singleton.Reg("AbortDiam_SV", GameObject.Find("M_Abort/Diam_SV"));
		diam.AddComponent("RotateZ");
		animTxrDiam = (AnimatedTexturePingPong)diam.AddComponent("AnimatedTexturePingPong");
		// The sheet is 8 columns by 4 rows, so there are 32 cells, starting at cell 0.
		animTxrDiam.col = 8;
		animTxrDiam.row = 4;
		animTxrDiam.totalcells = 32;
		animTxrDiam.cell = 0;
		border = (GameObject)singleton.Reg("AbortBorder_SV", GameObject.Find("M_Abort/Border_SV"));
		// borderSounds now holds the arrow track, which gets the plane component, while border
		// gets the drive; both scale diam and border on hover.
		borderSounds = (GameObject)singleton.Reg("AbortBorder_ArrowSV", GameObject.Find("M_Abort/Border_ArrowSV"));
		buttonOver = (Button_MouseOverEx)borderSounds.AddComponent("Button_MouseOverEx");
		buttonOver.scaleObjects.Add(diam);
		buttonOver.scaleObjects.Add(border);
		buttonOver = (Button_MouseOverEx)border.AddComponent("Button_MouseOverEx");
		buttonOver.scaleObjects.Add(diam);
		buttonOver.scaleObjects.Add(border);
		Button_SndEffectPlane effectPlane = (Button_SndEffectPlane)borderSounds.AddComponent("Button_SndEffectPlane");
		effectPlane.diam = diam;
		effectPlane.bord = border;
		Interface.Add(borderSounds, "iAbortSndEffect");
		// The drive moves itself and diam, measuring against the arrow object as its plane.
		Button_SndEffectDrive effectDrive = (Button_SndEffectDrive)border.AddComponent("Button_SndEffectDrive");
		effectDrive.diam = diam;
		effectDrive.plane = borderSounds;
		Interface.Add(border, "iAbortSndEffect");
		// The music slider repeats the same wiring with the _MV objects and music components under
		// "iAbortSndMusic".
		diam = (GameObject)singleton.Reg("AbortDiam_MV", GameObject.Find("M_Abort/Diam_MV"));
		diam.AddComponent("RotateZ");
		animTxrDiam = (AnimatedTexturePingPong)diam.AddComponent("AnimatedTexturePingPong");
		animTxrDiam.col = 8;
		animTxrDiam.row = 4;
		animTxrDiam.totalcells = 32;
		animTxrDiam.cell = 0;
		border = (GameObject)singleton.Reg("AbortBorder_MV", GameObject.Find("M_Abort/Border_MV"));
		borderSounds = (GameObject)singleton.Reg("AbortBorder_ArrowMV", GameObject.Find("M_Abort/Border_ArrowMV"));
		buttonOver = (Button_MouseOverEx)borderSounds.AddComponent("Button_MouseOverEx");
		buttonOver.scaleObjects.Add(diam);
		buttonOver.scaleObjects.Add(border);
		buttonOver = (Button_MouseOverEx)border.AddComponent("Button_MouseOverEx");
		buttonOver.scaleObjects.Add(diam);
		buttonOver.scaleObjects.Add(border);
		Button_SndMusicPlane musicPlane = (Button_SndMusicPlane)borderSounds.AddComponent("Button_SndMusicPlane");
		musicPlane.diam = diam;
		musicPlane.bord = border;
		Interface.Add(borderSounds, "iAbortSndMusic");
		Button_SndMusicDrive musicDrive = (Button_SndMusicDrive)border.AddComponent("Button_SndMusicDrive");
		musicDrive.diam = diam;
		musicDrive.plane = borderSounds;
		Interface.Add(border, "iAbortSndMusic");
	}
}
