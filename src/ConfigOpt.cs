/*
 * Builds the options menu's interactive controls once, in Start. For each control it finds the
 * scene objects by path, adds hover-scale, behaviour and animation components, and registers the
 * objects with Interface. The controls are the Done button, which saves "MenuOpt"; sound-effect
 * and music volume, each an arrow plane and a border drive sharing one diamond; and full-screen,
 * custom-cursor and show-tips toggles, each reachable through both its border and its text label.
 * The diamonds and the volume borders and arrows are also registered in GlSingleton under
 * "Options…" keys. InterfaceState reports a state for each registered interface name, with
 * "ConfigOpt" as the sender.
 */
using UnityEngine;

[System.Serializable]
public class ConfigOpt : MonoBehaviour {
  /// <summary>
  /// These are the six names Start registers objects under; InterfaceState calls "InterfaceEvent"
  /// once for each.
  /// </summary>
  public string[] listStartInterface = new string[]
  {
    "iOptionDone",
    "iOptionSndEffect",
    "iOptionSndMusic",
    "iOptionFullScreen",
    "iOptionCustomCursor",
    "iOptionShowTips"
    };
    public void OnEnable () 
    {
        Msg.AddListener(this.gameObject, "InterfaceState", InterfaceState);
    }
    public void OnDisable()
    {
        Msg.RemoveListener (this.gameObject, "InterfaceState", InterfaceState);
    }
    public void InterfaceState (object st) {
        for(int i = 0; i < listStartInterface.Length; i++)
            Msg.Call ("InterfaceEvent", "ConfigOpt" as object, listStartInterface[i] as object, st);
    }

	public void Start()
	{
        Interface.Add(gameObject, "iMenuOpt");

		GlSingleton gl = GlSingleton.I();
		// These locals are reused from group to group; done holds the Done border, then the volume
		// arrows, then the toggle text labels.
		GameObject done = null;
		GameObject diam = null;
		Button_MouseOverEx mo = null;
		GameObject bord = null;
		GameObject shad = null;
		AnimatedTexturePingPong ani = null;
		
		//done
        done = GameObject.Find("M_Opt/Border_ButtonCenter");
		// Hovering the Done border scales both the border and its "Button_Done" label.
		mo= (Button_MouseOverEx)done.AddComponent("Button_MouseOverEx");//!
		mo.scaleObjects.Add(done);
		mo.scaleObjects.Add(GameObject.Find("M_Opt/Button_Done"));
        // The save button is told which menu it belongs to through menuName.
        Button_DoneSave done2 = done.AddComponent("Button_DoneSave") as Button_DoneSave;
        done2.menuName = "MenuOpt";
 		Interface.Add(done, "iOptionDone");
		
		//sound_effect_volume
        diam = (GameObject)(gl.Reg("OptionsDiam_SV", GameObject.Find("M_Opt/Diam_SV")));
		diam.AddComponent("RotateZ");
		// The animation uses an 8-column by 4-row sheet, 8 × 4 = 32 cells, starting at cell 0;
		// every diamond in this menu gets the same settings.
		ani = (AnimatedTexturePingPong)diam.AddComponent("AnimatedTexturePingPong");
		ani.col=8;
		ani.row=4;
		ani.totalcells=32;
		ani.cell=0;
        bord = (GameObject)(gl.Reg("OptionsBorder_SV", GameObject.Find("M_Opt/Border_SV")));
        done = (GameObject)(gl.Reg("OptionsBorder_ArrowSV", GameObject.Find("M_Opt/Border_ArrowSV")));
		// The arrow and the border each get a hover component that scales the diamond and the
		// border, so hovering either enlarges both.
		mo = (Button_MouseOverEx)done.AddComponent("Button_MouseOverEx");//!
		mo.scaleObjects.Add(diam);
		mo.scaleObjects.Add(bord);
		mo = (Button_MouseOverEx)bord.AddComponent("Button_MouseOverEx");//!
		mo.scaleObjects.Add(diam);
		mo.scaleObjects.Add(bord);
		// The plane on the arrow holds the diamond and the border, and the drive on the border
		// holds the diamond and the arrow, so each can reach the other. Both are registered under
		// one interface name.
		Button_SndEffectPlane effectPlane = done.AddComponent("Button_SndEffectPlane") as Button_SndEffectPlane;
		effectPlane.diam = diam;
		effectPlane.bord = bord;
		Interface.Add(done, "iOptionSndEffect");
		Button_SndEffectDrive effectDrive = bord.AddComponent("Button_SndEffectDrive") as Button_SndEffectDrive;
		effectDrive.diam = diam;
		effectDrive.plane = done;
		Interface.Add(bord, "iOptionSndEffect");
		
		//sound_music_volume
		diam = (GameObject)(gl.Reg("OptionsDiam_MV", GameObject.Find("M_Opt/Diam_MV")));
		diam.AddComponent("RotateZ");
		ani = (AnimatedTexturePingPong)diam.AddComponent("AnimatedTexturePingPong");
		ani.col=8;
		ani.row=4;
		ani.totalcells=32;
		ani.cell=0;
		bord = (GameObject)(gl.Reg("OptionsBorder_MV", GameObject.Find("M_Opt/Border_MV")));
		done = (GameObject)(gl.Reg("OptionsBorder_ArrowMV", GameObject.Find("M_Opt/Border_ArrowMV")));
        mo = (Button_MouseOverEx)done.AddComponent("Button_MouseOverEx");//!
		mo.scaleObjects.Add(diam);
		mo.scaleObjects.Add(bord);
		mo = (Button_MouseOverEx)bord.AddComponent("Button_MouseOverEx");//!
		mo.scaleObjects.Add(diam);
		mo.scaleObjects.Add(bord);
		Button_SndMusicPlane musicPlane = done.AddComponent("Button_SndMusicPlane") as Button_SndMusicPlane;
		musicPlane.diam = diam;
		musicPlane.bord = bord;
		Interface.Add(done, "iOptionSndMusic");
		Button_SndMusicDrive musicDrive = bord.AddComponent("Button_SndMusicDrive") as Button_SndMusicDrive;
		musicDrive.diam = diam;
		musicDrive.plane = done;
		Interface.Add(bord, "iOptionSndMusic");
		
		//fullscreen
        diam = (GameObject)gl.Reg("OptionsDiam_FS", GameObject.Find("M_Opt/Diam_FS"));
		diam.AddComponent("RotateZ");
		ani = (AnimatedTexturePingPong)diam.AddComponent("AnimatedTexturePingPong");
		ani.col=8;
		ani.row=4;
		ani.totalcells=32;
		ani.cell=0;
		shad = GameObject.Find("M_Opt/Border_Shadow_FS");
		bord = GameObject.Find("M_Opt/Border_FS");
		// The hover component also scales the shadow, so it grows with the border and the diamond.
		mo = (Button_MouseOverEx)bord.AddComponent("Button_MouseOverEx");//!
		mo.scaleObjects.Add(diam);
		mo.scaleObjects.Add(bord);
		mo.scaleObjects.Add(shad);
		Button_FullScreen fullScr = bord.AddComponent("Button_FullScreen") as Button_FullScreen;
		fullScr.diam = diam;
		Interface.Add(bord, "iOptionFullScreen");
		
		done = GameObject.Find("M_Opt/Text_FS");
		mo = (Button_MouseOverEx)done.AddComponent("Button_MouseOverEx");//!
		mo.scaleObjects.Add(diam);
		mo.scaleObjects.Add(bord);
		mo.scaleObjects.Add(shad);
		// The text label gets its own Button_FullScreen instance, sharing the same diamond and
		// interface name as the border.
		fullScr = done.AddComponent("Button_FullScreen") as Button_FullScreen;
		fullScr.diam = diam;
		Interface.Add(done, "iOptionFullScreen");
		
		//customcursor
        diam = (GameObject)gl.Reg("OptionsDiam_CC", GameObject.Find("M_Opt/Diam_CC"));
		diam.AddComponent("RotateZ");
		ani = (AnimatedTexturePingPong)diam.AddComponent("AnimatedTexturePingPong");
		ani.col=8;
		ani.row=4;
		ani.totalcells=32;
		ani.cell=0;
		shad = GameObject.Find("M_Opt/Border_Shadow_CC");
		bord = GameObject.Find("M_Opt/Border_CC");
		mo = (Button_MouseOverEx)bord.AddComponent("Button_MouseOverEx");//!
		mo.scaleObjects.Add(diam);
		mo.scaleObjects.Add(bord);
		mo.scaleObjects.Add(shad);
		Button_CustomCursor ccButton = bord.AddComponent("Button_CustomCursor") as Button_CustomCursor;
		ccButton.diam = diam;
		Interface.Add(bord, "iOptionCustomCursor");
		
		done = GameObject.Find("M_Opt/Text_CC");
		mo = (Button_MouseOverEx)done.AddComponent("Button_MouseOverEx");//!
		mo.scaleObjects.Add(diam);
		mo.scaleObjects.Add(bord);
		mo.scaleObjects.Add(shad);
		ccButton = done.AddComponent("Button_CustomCursor") as Button_CustomCursor;
		ccButton.diam = diam;
		Interface.Add(done, "iOptionCustomCursor");
		
		//showstip
        diam = (GameObject)gl.Reg("OptionsDiam_ST", GameObject.Find("M_Opt/Diam_ST"));
		diam.AddComponent("RotateZ");
		ani = (AnimatedTexturePingPong)diam.AddComponent("AnimatedTexturePingPong");
		ani.col=8;
		ani.row=4;
		ani.totalcells=32;
		ani.cell=0;
		shad = GameObject.Find("M_Opt/Border_Shadow_ST");
		bord = GameObject.Find("M_Opt/Border_ST");
		mo = (Button_MouseOverEx)bord.AddComponent("Button_MouseOverEx");//!
		mo.scaleObjects.Add(diam);
		mo.scaleObjects.Add(bord);
		mo.scaleObjects.Add(shad);
		Button_ShowTips stipButton = bord.AddComponent("Button_ShowTips") as Button_ShowTips;
		stipButton.diam = diam;
		Interface.Add(bord, "iOptionShowTips");
		
		done = GameObject.Find("M_Opt/Text_ST");
		mo = (Button_MouseOverEx)done.AddComponent("Button_MouseOverEx");//!
		mo.scaleObjects.Add(diam);
		mo.scaleObjects.Add(bord);
		mo.scaleObjects.Add(shad);
		stipButton = done.AddComponent("Button_ShowTips") as Button_ShowTips;
		stipButton.diam = diam;
		Interface.Add(done, "iOptionShowTips");
	}
	
    public void Main() {}
}
