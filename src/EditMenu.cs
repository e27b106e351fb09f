/*
 * Runs an in-game level editor and debug menu built on Unity's immediate-mode GUI. When CheatMode
 * is 2, OnGUI draws a vertical tab bar and opens one popup window per tab through WindowFunction.
 * The window buttons only raise check* request flags. CheckCommand, started on every GUI pass,
 * turns each raised flag into a modal dialog that returns -1 while open, 0 for Cancel, 1 for OK
 * and 2 for Play, then acts on the answer. Update handles key shortcuts and right-mouse painting.
 * currentGP indexes listGP and listPath in parallel, while inMessage and the inBackup snapshot tie
 * the dialogs together.
 */
using UnityEngine;

using System;


using System.Collections;

using System.Collections.Generic;


/// <summary>
/// Editor and debug menu component; all of its state lives in the fields below and is driven each
/// frame by Update and OnGUI.
/// </summary>
[System.SerializableAttribute()]

public class EditMenu : MonoBehaviour {

	
	/// <summary>
	/// Index of the open tab in toolbarStrings; -1 means no tab is open, either after re-clicking
	/// the open tab in MyCustomToolbar or after the popup timer runs out.
	/// </summary>
	public int toolbarIndex = 0;
	
	/// <summary>
	/// The order is significant: WindowFunction switches on the label at the window id, and OnGUI
	/// places windows by index. The empty entry is drawn as a 60-pixel spacer box by
	/// MyCustomToolbar.
	/// </summary>
	public string[] toolbarStrings = new string[]{"File", "Tools", "Edit", "Options", "Borders", "Puzzle", "HiddObj", "Time", "Magic", String.Empty, "Pieces", "Blocks", "Reset Level"};
	public string[] toolbarStringsCheats = new string[]{"File"};
	
	public string[] menuString;

	/// <summary>
	/// Used by OnGUI to put a popup just right of the tab bar, level with the row of the chosen
	/// tab.
	/// </summary>
	public int buttonwidth = 80;
	public int buttonheight = 24;


	public bool lostChanges;
	/// <summary>
	/// Seconds a popup stays open without interaction; most controls in WindowFunction reload
	/// countPopUpTime from this value.
	/// </summary>
	public float popUpTime = 10f;

	/// <summary>
	/// Game type index shared by listGP and listPath (0 Match3, 1 Puzzle, 2 HiddenObject, 3
	/// TenHidden); it picks the active area in SwitchGP and the folder that level files are read
	/// from and written to.
	/// </summary>
	public int currentGP = 0;
	/// <summary>
	/// Staged by ButtonsLoad from a scenario entry, and copied into currentGP only when
	/// CheckCommand handles checkButtonsLoad.
	/// </summary>
	public int newcurrentGP = 0;

	public string[] listGP = new string[]{"Match3", "Puzzle", "HiddenObject", "TenHidden"};
	/// <summary>
	/// Parallel to listGP; a level path is pathApp + listPath[currentGP] + name + ".plist".
	/// </summary>
	public string[] listPath = new string[]{"/Load/Match3/", "/Load/Puzzle/", "/Load/HiddenObject/", "/Load/TenHidden/"};
	/// <summary>
	/// True while any dialog is shown; it blocks key shortcuts and WindowFunction buttons, and lets
	/// each dialog seed its edit field only on its first pass.
	/// </summary>
	public bool inMessage = false;

	/// <summary>
	/// Committed level, background and music names; the new* fields below hold the values being
	/// edited in an open dialog until OK copies them here.
	/// </summary>
	public string filename = String.Empty;
	public string filenameBack = String.Empty;
	public string filenameMusic = String.Empty;

	public string newfilename = String.Empty;
	public string newfilenameBack = String.Empty;
	public string newfilenameMusic = String.Empty;

	/// <summary>
	/// Base names of the .plist files in the current game type folder, rebuilt by CalcBox when
	/// needRefresh is set.
	/// </summary>
	public String[] filelist;
	public String[] filelistBack;
	/// <summary>
	/// Fixed music list; New picks from it with Random.Range(0, 3), whose integer form excludes the
	/// upper bound and so yields 0, 1 or 2.
	/// </summary>
	public string[] filelistMusic = new string[]{"GamePlayMusic1", "GamePlayMusic2", "GamePlayMusic3", "GamePlayMusic4"};

	/// <summary>
	/// Selected cell in each dialog grid; -1 means nothing is selected.
	/// </summary>
	public int selected = -1;
	public int selectedBack = -1;
	public int selectedMusic = -1;

	/// <summary>
	/// Layout values written by CalcBox, CalcBoxBack and CalcBoxMusic, and read by the dialog that
	/// called them in the same pass.
	/// </summary>
	public int numCol = 5;
	public int numRow;
	public int maxChar = 0;
	public int BoxHeight;
	public int BoxWidth;

	/// <summary>
	/// Makes the next CalcBox rescan the level folder; it is set after switching game type, after
	/// Save As and after Delete.
	/// </summary>
	public bool needRefresh = true;
	/// <summary>
	/// Background dialog toggle; while on, the chosen background is applied to the scene on every
	/// pass.
	/// </summary>
	public bool liveView = false;

	/// <summary>
	/// Blank 256x256 preview until DialogBack loads a "&lt;name&gt;_Preview" texture from
	/// Resources.
	/// </summary>
	public Texture previewTexture = (new Texture2D(256, 256, TextureFormat.ARGB32, false) as Texture);
	public string backupBackground;
	public string backupMusic;

	/// <summary>
	/// Request flags raised by WindowFunction, CheckKeys or ButtonsLoad and read by CheckCommand. A
	/// flag that opens a dialog stays true while the dialog is open and is cleared only when the
	/// dialog returns 0, 1 or 2.
	/// </summary>
	public bool checkNew = false;
	public bool checkLoad = false;
	public bool checkButtonsLoad = false;
	public bool checkResetLevel = false;
	public bool notLoaded = false;
	public bool checkSave = false;
	public bool checkSaveAs = false;
	public bool notSaved = false;
	public bool checkDelete = false;
	public bool checkExit = false;
	public bool checkFillEmpty = false;
	public bool checkFillZero = false;
	public bool checkFillZeroOne = false;
	public bool checkClearPieces = false;
	public bool checkClearBlocks = false;
	public bool checkBack = false;
	public bool checkMusic = false;

	/// <summary>
	/// Popup visibility and the remaining seconds before OnGUI closes it.
	/// </summary>
	private bool showWindow = true;
	private float countPopUpTime = 10f;

	/// <summary>
	/// Fetched from GUI.skin at the top of every OnGUI; ButtonUpStyle and TextureStyle copy them,
	/// so OnGUI must run before either is first called.
	/// </summary>
	private GUIStyle styleButton;
	private GUIStyle styleToggle;
		
	/// <summary>
	/// Scratch table that RefreshLevel fills from a level file and empties again once it has
	/// applied it.
	/// </summary>
	private Hashtable layersHash = new Hashtable();

	/// <summary>
	/// Snapshot taken by BackupLevel before a Load or Delete dialog previews other files, and put
	/// back by RestoreLevel on Cancel.
	/// </summary>
	public bool inBackup = false;
	private bool backupMode = false;
	private int backupGP = 0;
	private Hashtable backupHash = new Hashtable();

	/// <summary>
	/// Static, so they are built once and then shared by every instance for the rest of the run.
	/// </summary>
	private static GUIStyle  buttonUpStyle;
	private static GUIStyle  textureStyle;
	
	/// <summary>
	/// CheckKeys is started anew every frame; this flag stops later copies from acting while one
	/// copy is waiting out its delay.
	/// </summary>
	private bool keybusy = false;
	/// <summary>
	/// Keeps a second CheckCommand from processing flags while an earlier one is suspended in a
	/// yield.
	/// </summary>
	private bool iCheckCommand = false;
	/// <summary>
	/// True from right mouse button down until button up; CheckSecondMouse paints on every frame
	/// while it is set.
	/// </summary>
	public bool secondMouseDrag = false;
	
	/// <summary>
	/// Static, so it is computed once when the class is first used.
	/// </summary>
	private static String pathApp =  FileUtils.GetAppPath();
	
	/// <summary>
	/// Subscribes to the edit-mode messages; OnDisable removes the same two handlers, so a disabled
	/// menu no longer reacts to them.
	/// </summary>
	public void OnEnable(){
		Msg.AddListener("EditModeOn", EditModeOn);
		Msg.AddListener("EditModeOff", EditModeOff);
	}
	
	public void OnDisable(){
		Msg.RemoveListener("EditModeOn", EditModeOn);
		Msg.RemoveListener("EditModeOff", EditModeOff);		
	}

	/// <summary>
	/// Fades every block GameObject to 30% alpha over 0.5 s; EditModeOff fades them back to full
	/// alpha the same way.
	/// </summary>
	public void EditModeOn() {
		
		var layerBlocks = (GlSingleton.I().GetGA().GetLayer("Blocks") as LayerBlocks);
		if(layerBlocks.defElements.Count != 0){
			
			// defElements can map several keys to the same GameObject, so each object is collected
			// once before fading.
			var vals = new UnityScript.Lang.Array();
			foreach(GameObject item in layerBlocks.defElements.Values){
				if(!((IList)vals).Contains(item)) {
					vals.Add(item);
				}
			}

			foreach(GameObject item in vals){
				var panel=item;
				var args = new Hashtable();
				args.Add("time", 0.5f);
				args.Add("alpha", 0.3f);
				iTween.fadeTo(panel, args);	
			}
		}
	}

	/// <summary>
	/// Mirror of EditModeOn with target alpha 1.0.
	/// </summary>
	public void EditModeOff() {
		var layerBlocks = (GlSingleton.I().GetGA().GetLayer("Blocks") as LayerBlocks);
		if(layerBlocks.defElements.Count != 0){
			
			var vals = new UnityScript.Lang.Array();
			foreach(GameObject item in layerBlocks.defElements.Values){
				if(!((IList)vals).Contains(item)) {
					vals.Add(item);
				}
			}

			foreach(GameObject item in vals){
				var panel=item;
				var args = new Hashtable();
				args.Add("time", 0.5f);
				args.Add("alpha", 1.0f);
				iTween.fadeTo(panel, args);	
			}
		}
	}


	/// <summary>
	/// A new CheckKeys coroutine starts on every frame and keybusy stops overlap. Right-mouse
	/// painting is active only in CheatMode 2.
	/// </summary>
	public void Update()
	{
			StartCoroutine_Auto(CheckKeys());	
			if(GlSingleton.I().GetInt("CheatMode") == 2) 
				CheckSecondMouse();
	}


	/// <summary>
	/// While the right button is held, converts the cursor to a grid cell each frame. Outside the
	/// Borders grid it destroys the current element brush. Inside it creates elements in the layers
	/// chosen by the open editor window's name.
	/// </summary>
	public  void CheckSecondMouse () 
	{

		
		if (Input.GetMouseButtonDown(1)) 
		secondMouseDrag = true;
		
		if (Input.GetMouseButtonUp(1))
		secondMouseDrag = false;
		
		if (secondMouseDrag) {
			
			var crpoint = GetPos(Input.mousePosition);
			
			ElementBrush  eb = null;
			
			// A cell outside the Borders layer removes the brush's GameObject when a brush exists.
			if (!GlSingleton.I().GetGA().GetLayer("Borders").ValidXY(crpoint)) {
				eb = (GlSingleton.I().GetElementBrush() as ElementBrush);
				if (eb) Destroy(eb.gameObject);
			}
			
			else {
				
				// Set by WindowFunction to the label of the window last drawn; window names other
				// than the three below create nothing.
				var editWidowName = (GlSingleton.I().Get("EditWidowName") as String);
				
				LayerBody Lnew = null;
				LayerBlocks Lbl;
				
				switch (editWidowName) {
				// The Borders window writes to three layers in turn: Pieces, Blocks (plain and
				// "add") and finally Borders with -1.
				case "Borders":
					Lnew =  GlSingleton.I().GetGA().GetLayer("Pieces");
					GlSingleton.I().GetGA().CreateElement(Lnew, crpoint, "", 0);

					Lnew =  GlSingleton.I().GetGA().GetLayer("Blocks");
					GlSingleton.I().GetGA().CreateElement(Lnew, crpoint, "", 0);
					GlSingleton.I().GetGA().CreateElement(Lnew, crpoint, "add", 0);

					Lnew =  GlSingleton.I().GetGA().GetLayer("Borders");
					GlSingleton.I().GetGA().CreateElement(Lnew, crpoint, "", -1);
					break;
					
				case "Pieces":
					Lnew =  GlSingleton.I().GetGA().GetLayer("Pieces");
					GlSingleton.I().GetGA().CreateElement(Lnew, crpoint, "", 0);
					break;
					
				case "Blocks":
					Lnew =  GlSingleton.I().GetGA().GetLayer("Blocks");
					Lbl = Lnew as LayerBlocks;

					eb = (GlSingleton.I().GetElementBrush() as ElementBrush);
					// If the brush weight equals the layer's iceWeight, only the "add" element is
					// created; otherwise the plain element is created first and the "add" element
					// after it.
					if (eb && eb.elweight == Lbl.iceWeight) {
						GlSingleton.I().GetGA().CreateElement(Lnew, crpoint, "add", 0);
					}
					else {
						GlSingleton.I().GetGA().CreateElement(Lnew, crpoint, "", 0);
						GlSingleton.I().GetGA().CreateElement(Lnew, crpoint, "add", 0);
					}
					break;
					
				}
			}
		}
	}

	/// <summary>
	/// Converts a screen position to a grid cell. The camera registered as "Camera" gives a world
	/// point, the point is made relative to the Borders anchor, and GetCRObject maps it to a
	/// column/row Vector2.
	/// </summary>
	public  Vector2 GetPos (Vector3 mousepos)
	{
		var Cam = (GlSingleton.I().Get("Camera") as Camera);
	
		var MP =  Cam.ScreenToWorldPoint(mousepos);
	
		
		MP -= GlSingleton.I().GetGA().GetLayer("Borders").elAnchor.transform.position;
		
		var PV = GlSingleton.I().GetGA().GetLayer("Borders").GetCRObject(MP);

		return PV;
	}

	/// <summary>
	/// Each run checks input once. PageUp and PageDown step LevelNumber, Ctrl shortcuts drive save,
	/// game mode and pause, and F12 saves a screenshot. A missing "FlipPageProcess" or
	/// "LevelOnLoad" key counts as false.
	/// </summary>
	public IEnumerator  CheckKeys () 
	{
		var menuManager = GlSingleton.I().Get("MenuManager") as MenuManager;

		if(!keybusy && !inMessage && Input.GetKeyDown(KeyCode.PageUp)) {
			
			// Level stepping is ignored while the story menu is up, a page flip is running or a
			// level is loading.
			if(!menuManager.CheckActiveMain("MenuStory"))
			if(!GlSingleton.I().Cont("FlipPageProcess") || !GlSingleton.I().GetBoolean("FlipPageProcess"))
			if(!GlSingleton.I().Cont("LevelOnLoad") || !GlSingleton.I().GetBoolean("LevelOnLoad")) {
				keybusy = true;
				Msg.Call("StopReadyGo");
				int levelnum = GlSingleton.I().GetInt("LevelNumber");
				// PageUp stops at level 1; for example LevelNumber 1 stays 1, while 5 tries 4.
				if (levelnum>1) {
					levelnum--;
					// LevelNumber only changes when the scenario has an entry for the new number,
					// because ButtonsLoad returns false otherwise.
					if(ButtonsLoad(levelnum)){
						GlSingleton.I().ReReg("LevelNumber", levelnum);
						if(GlSingleton.I().GetInt("CheatMode") == 2) Msg.Call("GameModeOff");
					}
				}
				keybusy = false;
			}
		}
		// PageDown has no upper bound here; it stops at the first number with no scenario entry.
		if(!keybusy && !inMessage && Input.GetKeyDown(KeyCode.PageDown)) {
			
			if(!menuManager.CheckActiveMain("MenuStory"))
			if(!GlSingleton.I().Cont("FlipPageProcess") || !GlSingleton.I().GetBoolean("FlipPageProcess"))
			if(!GlSingleton.I().Cont("LevelOnLoad") || !GlSingleton.I().GetBoolean("LevelOnLoad")) {
				keybusy = true;
				Msg.Call("StopReadyGo");
				int levelnum = GlSingleton.I().GetInt("LevelNumber");
				levelnum++;

				if(ButtonsLoad(levelnum)){
						GlSingleton.I().ReReg("LevelNumber", levelnum);
						if(GlSingleton.I().GetInt("CheatMode") == 2) Msg.Call("GameModeOff");
				}
				keybusy = false;
			}
		}
		
		// Ctrl shortcuts use GetKey, so they fire on every frame the key is held; each one holds
		// keybusy for a delay to stop repeats.
		if(!keybusy && !inMessage
		&& (Input.GetKey(KeyCode.LeftControl)||Input.GetKey(KeyCode.RightControl))
		&& !(GlSingleton.I().Cont("LevelOnLoad") && GlSingleton.I().GetBoolean("LevelOnLoad"))) {
			
			// Ctrl+S raises checkSave and then waits 1 s before accepting keys again.
			if (Input.GetKey(KeyCode.S) && 
			    GlSingleton.I().GetInt("CheatMode") == 2) {
				keybusy = true;
				checkSave = true;
				
				yield return new WaitForSeconds(1.0f);
				keybusy = false;
			}
			
			// Ctrl+G flips the area's game mode through the message bus.
			if (Input.GetKey(KeyCode.G) && 
			    GlSingleton.I().GetInt("CheatMode") == 2) {
				keybusy = true;
				var active2 = GlSingleton.I().GetGA().gameMode;
				if (active2) Msg.Call("GameModeOff");
				else Msg.Call("GameModeOn");
				
				yield return new WaitForSeconds(0.2f);
				keybusy = false;
			}
			
			// Ctrl+F10 works in any non-zero CheatMode and flips the pause state held in
			// "AppPause" by sending OnApplicationPause to CenterIntro.
			if (Input.GetKey(KeyCode.F10) && GlSingleton.I().GetInt("CheatMode") != 0) {
				keybusy = true;
				
				if (GlSingleton.I().GetInt("AppPause") == 1) GlSingleton.I().GetGO("CenterIntro").SendMessage("OnApplicationPause", false);
				else
				if (GlSingleton.I().GetInt("AppPause") == 0)GlSingleton.I().GetGO("CenterIntro").SendMessage("OnApplicationPause", true);
				
				yield return new WaitForSeconds(0.5f);
				keybusy = false;
			}
		}
		
		// F12 copies the whole screen into a new texture, encodes it as PNG and writes it beside
		// the data folder, named with DateTimeCode.
		if(GlSingleton.I().GetInt("CheatMode") != 0 && Input.GetKeyDown(KeyCode.F12)) {

			var newTex = new Texture2D(Screen.width, Screen.height,TextureFormat.ARGB32,false);
			newTex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
			newTex.Apply();
			
			var bytes = newTex.EncodeToPNG();
			System.IO.File.WriteAllBytes(Application.dataPath+"/../shot"+GlSingleton.I().DateTimeCode()+".png", bytes);
		}
		
		yield return null;
	}

	/// <summary>
	/// Assigns tex as the main texture of every Material found by FindObjectsOfTypeAll whose name
	/// starts with texname. It is a prefix match, so "Wall" also matches "Wall2".
	/// </summary>
	public  void  ChangeTexture ( String  texname,   Texture2D tex) {
		var mats = (UnityEngine.Object.FindObjectsOfTypeAll(typeof(Material)) as Material[]);
		foreach(Material item in mats) { 
			if(item.name.StartsWith(texname)) item.mainTexture = tex;
		}
	}

	public  bool  ButtonsLoad ( int  levelnum) {
		string gametype = null;
		Hashtable scen = null;
		Hashtable fromScen = null;
		string filestr = null;
		string[] wd = null;
		string dreg = "/";
		
		gametype = GlSingleton.I().GetString("GameType");
		scen = GlSingleton.I().GetHashtable("Scenario");
		
		if (scen != null) fromScen = scen[gametype] as Hashtable;
		
		// Scenario keys are strings, so the number is turned into text; a missing table or entry
		// returns false and stages nothing.
		if(fromScen != null && fromScen.Contains(String.Empty + levelnum)) {
			filestr = fromScen[String.Empty + levelnum] as String;
			wd = filestr.Split(dreg[0]);
			
			var filegm = wd[0];
			if (filegm == "Match3") newcurrentGP = 0;
			else if (filegm == "Puzzle") newcurrentGP = 1;
			else if (filegm == "HiddenObject") newcurrentGP = 2;
			else if (filegm == "TenHidden") newcurrentGP = 3;
			
			newfilename = wd[1];
			checkButtonsLoad = true;
			return true;
		}
		
		else return false;
	}

	/// <summary>
	/// Inverse of listGP for 0 to 3; any other index gives the empty string.
	/// </summary>
	public  String  nameGP ( int  indGP) {
		var res = String.Empty;

		switch (indGP){
		case 0: res = "Match3"; break;
		case 1: res = "Puzzle"; break;
		case 2: res = "HiddenObject"; break;	
		case 3: res = "TenHidden"; break;
		}
		
		return res;
	}
	#region Inspector
	/// <summary>
	/// Centres a 20-pixel bar at the top with game type, level and background names. The width
	/// allows 10 pixels per character plus 150, using whichever name pair is longer: for "lvl1" and
	/// "forest", 10 characters give 250. While inBackup it shows the staged names being previewed.
	/// </summary>
	public  void  DisplayFileName () {
		
		var wlen = filename.Length;
		wlen = wlen + filenameBack.Length;
		wlen = wlen*10;
		wlen = wlen + 150;
		var wlen2 = newfilename.Length;
		wlen2 = wlen2 + newfilenameBack.Length;
		wlen2 = wlen2*10;
		wlen2 = wlen2 + 150;
		
		if (wlen<wlen2) wlen=wlen2;
		
		var hlen = 20;
		var posx=(Screen.width-wlen)*0.5f;
		var posy = 5;
		
		GUILayout.BeginArea(new Rect(posx,posy,wlen,hlen));
		GUI.Box(new Rect(0,0,wlen,hlen), "", ButtonUpStyle());
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label(GlSingleton.I().GetString("GameType"));
		GUILayout.Space(10);
		if (inBackup) {
			GUILayout.Label(nameGP(newcurrentGP));
			GUILayout.Space(10);

			GUILayout.Label("L: "+newfilename);
			GUILayout.Space(10);
			GUILayout.Label("B: "+newfilenameBack);
		}
		else {
			GUILayout.Label(nameGP(currentGP));
			GUILayout.Space(10);

			GUILayout.Label("L: "+filename);
			GUILayout.Space(10);
			GUILayout.Label("B: "+filenameBack);
		}
		
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal ();
		GUILayout.EndArea();
	}

	/// <summary>
	/// Shorter name bar showing only the level name, at 10 pixels per character plus 100, drawn
	/// only when the GamePlay main menu is active and GameType is set and non-empty.
	/// </summary>
	public  void  DisplayCheatsFileName () {
		if ((GlSingleton.I().Get("MenuManager") as MenuManager).CheckActiveMain("GamePlay") && GlSingleton.I().Cont("GameType") && GlSingleton.I().GetString("GameType")!= String.Empty) {
			var wlen =filename.Length;
			wlen = wlen*10;
			wlen = wlen + 100;
			var wlen2 = newfilename.Length;
			wlen2 = wlen2*10;
			wlen2 = wlen2 + 100;
			
			if (wlen<wlen2)
			{
				wlen=wlen2;
			}
			
			var hlen = 20;
			var posx=(Screen.width-wlen)*0.5f;
			var posy = 5;
			
			GUILayout.BeginArea(new Rect(posx,posy,wlen,hlen));
			GUI.Box(new Rect(0,0,wlen,hlen), "", ButtonUpStyle());
			
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.Label(GlSingleton.I().GetString("GameType"));
			GUILayout.Space(10);
			
			if (inBackup) GUILayout.Label("Level: "+newfilename);
			else GUILayout.Label("Level: "+filename);
			
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal ();
			GUILayout.EndArea();
		}
	}


	
	/// <summary>
	/// Unity may call this several times per frame. The CheckCommand started here runs up to its
	/// first yield inside this call, so the dialogs it draws are valid GUI calls. Everything else
	/// is drawn only in CheatMode 2.
	/// </summary>
	public  void  OnGUI () 
	{
		
		styleButton = GUI.skin.GetStyle("Button");
		styleToggle = GUI.skin.GetStyle("Toggle");
		
		StartCoroutine_Auto( CheckCommand());

		if(GlSingleton.I().GetInt("CheatMode") == 2)  {
		
		var lastindex = toolbarIndex;
		toolbarIndex = MyCustomToolbar(toolbarStrings, toolbarIndex);
		
		DisplayFileName();
		
		
		// Choosing a different tab reopens the popup and restarts its timer.
		if (toolbarIndex!=lastindex) {
			countPopUpTime = popUpTime;
			showWindow = true;
		}
		
		
		
		if(showWindow) 
		if(toolbarIndex > -1) {
			
			var pos = new Rect(-20,-20,10,10);
			var defstr = toolbarStrings;
			// Borders, the spacer and Reset Level get a tiny window at -20,-20; their
			// WindowFunction still runs for its side effects.
			if(Array.IndexOf(new string[]{"Borders", String.Empty, "Reset Level"}, defstr[toolbarIndex]) >= 0) pos = new Rect(-20,-20,10,10);
			else if (toolbarIndex > 7) pos = new Rect(buttonwidth+1,buttonheight*toolbarIndex+50*(toolbarIndex-8),10,10);
			else pos = new Rect(buttonwidth+1,buttonheight*toolbarIndex,10,10);
			
			// The tab index doubles as the window id, so WindowFunction can look up the label from
			// it.
			pos = GUILayout.Window(toolbarIndex, pos, WindowFunction, toolbarStrings[toolbarIndex]);
			// The timer counts down on every pass; once below zero the tab is deselected and the
			// popup hidden until a tab is clicked again.
			countPopUpTime -= Time.deltaTime;
			if (countPopUpTime < 0) {
				toolbarIndex = -1;
				showWindow = false;
			}
		}
		
		}
	}
	#endregion
	#region Command
	/// <summary>
	/// Handles pending flags in a fixed order on every GUI pass. A dialog that returns -1 leaves
	/// its flag set, so it is drawn again on the next pass. While this coroutine is suspended in a
	/// yield, iCheckCommand keeps new passes from drawing dialogs or acting on flags.
	/// </summary>
	public  IEnumerator  CheckCommand () {
		if (!iCheckCommand) 
		{
			iCheckCommand=true;
			

			if(checkNew) {
				// Passing true shows the game type grid, which writes straight into currentGP.
				var ms = MessageBox("Make new Level. All unsaved changes will be lost!", true);
			if (ms==-1) ;
			else if (ms==0) {
				checkNew = false;
			}
			else if (ms==1) {
				checkNew = false;
				// Activates the chosen area, then resets it for its type: Match3 fills empty
				// cells, Puzzle takes a 4x6 size, HiddenObject runs Init(0), and TenHidden has no
				// reset step.
				SwitchGP();
				
				var _currentGP=currentGP;
				if (_currentGP==0) {
					GlSingleton.I().GetGA().FillEmptyArea();

				}
				else if (_currentGP==1) {
					GlSingleton.I().GetPA().StartCoroutine_Auto(GlSingleton.I().GetPA().SetSize(new Vector2(4,6)));
				}
				else if (_currentGP==2) {
					GlSingleton.I().GetHO().Init(0);
				}
				filenameMusic = filelistMusic[UnityEngine.Random.Range(0, 3)];
				BackgroundMusicPlayer backmus = GlSingleton.I().Get("BackgroundMusicPlayer") as BackgroundMusicPlayer;
				backmus.Go(filenameMusic);
				selected = -1;
				// A new level has no file name, so Save reports notSaved until Save As gives it
				// one.
				filename = String.Empty;
				GlSingleton.I().GetGA().changed = false;
			}
			}
			
			if(checkLoad) {
				// BackupLevel acts only while inBackup is false, so only the first pass of the
				// dialog takes the snapshot.
				BackupLevel();
				if (currentGP == 0) Msg.Call("GameModeOff");
				// DialogBox previews files as they are picked; Cancel restores the snapshot.
				var ms = DialogBox("Load file:");
				if (ms==-1) ;
				else 
				if (ms==0) {
					checkLoad = false;
					yield return StartCoroutine_Auto(RestoreLevel());
					
				}
				else 
				if (ms==1) {
					// OK and Play do not load filename directly: LevelFromEditor receives GameType
					// and LevelNumber, which DialogBox updated through GameParamFromName.
					checkLoad = false;
					inBackup = false;
					(GlSingleton.I().Get("LevelUtils") as LevelUtils).StartCoroutine_Auto((GlSingleton.I().Get("LevelUtils") as LevelUtils).LevelFromEditor(GlSingleton.I().GetString("GameType"), GlSingleton.I().GetInt("LevelNumber")));
					
					Msg.Call("FlipPage");					

					// Polls every 0.01 s until the loader clears LevelOnLoad; iCheckCommand stays
					// set for the whole wait.
					while (GlSingleton.I().GetBoolean("LevelOnLoad")) {
						yield return new WaitForSeconds(0.01f);
					}
				} 
				else 
				if (ms==2){
					checkLoad = false;
					inBackup = false;
					(GlSingleton.I().Get("LevelUtils") as LevelUtils).StartCoroutine_Auto((GlSingleton.I().Get("LevelUtils") as LevelUtils).LevelFromEditor(GlSingleton.I().GetString("GameType"), GlSingleton.I().GetInt("LevelNumber")));

					Msg.Call("FlipPage");					
					
					while (GlSingleton.I().GetBoolean("LevelOnLoad")) {
						yield return new WaitForSeconds(0.01f);
					}
					// Play differs from OK only by turning Match3 game mode back on after loading.
					if (currentGP == 0) Msg.Call("GameModeOn");
				}
			}
			
			// Commits what ButtonsLoad staged and reloads the level selected by LevelNumber.
			if(checkButtonsLoad) {
				checkButtonsLoad = false;
				filename = newfilename;
				currentGP = newcurrentGP;
				(GlSingleton.I().Get("LevelUtils") as LevelUtils).StartCoroutine_Auto((GlSingleton.I().Get("LevelUtils") as LevelUtils).LevelFromEditor(GlSingleton.I().GetString("GameType"), GlSingleton.I().GetInt("LevelNumber")));
				
				Msg.Call("FlipPage");					
			}
			
			if(checkResetLevel) {
				checkResetLevel = false;
				(GlSingleton.I().Get("LevelUtils") as LevelUtils).StartCoroutine_Auto((GlSingleton.I().Get("LevelUtils") as LevelUtils).LevelFromEditor(GlSingleton.I().GetString("GameType"), GlSingleton.I().GetInt("LevelNumber")));
				
				Msg.Call("FlipPage");					
			}

			
			// Raised by LoadBackground, LoadMusic, LoadLevel or RefreshLevel when the name they
			// need is empty.
			if(notLoaded) {
				var ms = MessageOK("File NOT loaded because filename is empty!");
				if (ms==-1) ;
				else if (ms==0) {
					notLoaded = false;
				}
			}
			
			// The sound plays only after the SaveLevel coroutine has finished, because yielding a
			// Coroutine waits for it.
			if (checkSave) {
				checkSave = false;
				yield return StartCoroutine_Auto(SaveLevel());
				(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(null, "EditSaveSound");
			}
			
			if (checkSaveAs) {
				// OK in DialogBox copies newfilename into filename before SaveLevel runs;
				// needRefresh rescans the folder so the new file appears in the list.
				var ms = DialogBox("Save As:");
				if (ms==-1) ;
				else if (ms==0) {
					checkSaveAs = false;
				}
				else if (ms==1) {
					checkSaveAs = false;
					needRefresh = true;
					yield return StartCoroutine_Auto(SaveLevel());
					(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(null, "EditSaveSound");
					needRefresh = true;
				}
			}
			
			if(notSaved) {
				var ms = MessageOK("File NOT saved because filename is empty!");
				if (ms==-1) ;
				else if (ms==0) {
					notSaved = false;
				}
			}
			
			if(checkDelete) {
				// Like Load, Delete previews files while the dialog is open, and Cancel restores
				// the snapshot.
				BackupLevel();
				var ms = DialogBox("Delete:");
				if (ms==-1) ;
				else 
				if (ms==0) {
					checkDelete = false;
					yield return StartCoroutine_Auto(RestoreLevel());
				}
				else if (ms==1) {
					// DialogBox leaves filename alone in Delete mode, so DeleteLevel removes
					// newfilename from the current game type folder.
					checkDelete = false;
					inBackup = false;
					DeleteLevel();
					needRefresh = true;
				}
			}
			
			if(checkExit) {
				var ms = MessageBox("All unsaved changes will be lost!");
				if (ms==-1) ;
				else if (ms==0) {
					checkExit = false;
				}
				else if (ms==1) {
					checkExit = false;
					Application.Quit();
				}
			}
			
			// The fill and clear commands below share one shape: confirm, then run one area or
			// layer operation on OK.
			if(checkFillEmpty) {
				var ms = MessageBox("All unsaved changes will be lost!");
				if (ms==-1) ;
				else if (ms==0) {
					checkFillEmpty = false;
				}
				else if (ms==1) {
					checkFillEmpty = false;
					GlSingleton.I().GetGA().FillEmptyArea();
				}
			}

			
			if(checkFillZero) {
				var ms = MessageBox("All unsaved changes will be lost!");
				if (ms==-1) ;
				else if (ms==0) {
					checkFillZero = false;
				}
				else if (ms==1) {
					checkFillZero = false;
					GlSingleton.I().GetGA().FillZeroArea();
				}
			}

			if(checkFillZeroOne) {
				var ms = MessageBox("All unsaved changes will be lost!");
				if (ms==-1) ;
				else if (ms==0) {
					checkFillZeroOne = false;
				}
				else if (ms==1) {
					checkFillZeroOne = false;
					GlSingleton.I().GetGA().FillZeroOneArea();				
				}
			}
			
			if(checkClearPieces) {
				var ms = MessageBox("All unsaved changes will be lost!");
				if (ms==-1) ;
				else if (ms==0) {
					checkClearPieces = false;
				}
				else if (ms==1) {
					checkClearPieces = false;
					// Fills the Pieces layer with 0; the Blocks branch below does the same to the
					// Blocks layer.
					GlSingleton.I().GetGA().GetLayer("Pieces").FillArea(0);
				}
			}

			if(checkClearBlocks) {
				var ms = MessageBox("All unsaved changes will be lost!");
				if (ms==-1) ;
				else if (ms==0) {
					checkClearBlocks = false;
				}
				else if (ms==1) {
					checkClearBlocks = false;
					GlSingleton.I().GetGA().GetLayer("Blocks").FillArea(0);
				}
			}
			
			if(checkBack) {
				// This runs on every pass while the background dialog is open, before the dialog
				// is drawn.
				BackupBackground();
				var ms = DialogBack("Load Background file:");
				if (ms==-1) ;
				else if (ms==0) {
					// Cancel shows backupBackground again; OK applies newfilenameBack through
					// LoadBackground.
					checkBack = false;
					RestoreBackground();
				}
				
				else 	if (ms == 1) {
					checkBack = false;
					LoadBackground();
				}
			}
			// Same flow as the background dialog, using music backups and the music list.
			if(checkMusic) {
				BackupMusic();
				var ms = DialogMusic("Load Music file:");
				if (ms==-1) ;
				else if (ms==0) {
					checkMusic = false;
					RestoreMusic();
				}				
				else 	if (ms == 1) {
					checkMusic = false;
					LoadMusic();
				}
			}
			
			iCheckCommand = false;
		}
		yield return null;
	}
	#endregion
	#region Util
	/// <summary>
	/// Activates the area for currentGP and deactivates the other two: 0 is the game area, 1 the
	/// puzzle area and 2 the hidden-object area. Index 3 has no branch and leaves the areas
	/// unchanged. needRefresh makes the next CalcBox read the new folder.
	/// </summary>
	public  void  SwitchGP () {
		var _currentGP=currentGP;
		if (_currentGP==0) {
			GlSingleton.I().GetPA().StartCoroutine_Auto(GlSingleton.I().GetPA().Active(false));
			GlSingleton.I().GetHO().StartCoroutine_Auto(GlSingleton.I().GetHO().Active(false));
			GlSingleton.I().GetGA().StartCoroutine_Auto(GlSingleton.I().GetGA().Active(true));
		}
		else if (_currentGP==1) {
			GlSingleton.I().GetGA().StartCoroutine_Auto(GlSingleton.I().GetGA().Active(false));
			GlSingleton.I().GetHO().StartCoroutine_Auto(GlSingleton.I().GetHO().Active(false));
			GlSingleton.I().GetPA().StartCoroutine_Auto(GlSingleton.I().GetPA().Active(true));
		}
		else if (_currentGP==2) {
			GlSingleton.I().GetPA().StartCoroutine_Auto(GlSingleton.I().GetPA().Active(false));
			GlSingleton.I().GetGA().StartCoroutine_Auto(GlSingleton.I().GetGA().Active(false));
			GlSingleton.I().GetHO().StartCoroutine_Auto(GlSingleton.I().GetHO().Active(true));
		}
		needRefresh = true;
	}
	#endregion
	#region Back
	/// <summary>
	/// Backup and Restore pairs for background and music; RestoreBackground and RestoreMusic replay
	/// what BackupBackground and BackupMusic last stored.
	/// </summary>
	public  void  BackupBackground () {backupBackground = (GlSingleton.I().Get("BackgroundManager") as BackgroundManager).GetActive();}
	public  void  BackupMusic () {
		var backmus = GlSingleton.I().Get("BackgroundMusicPlayer") as BackgroundMusicPlayer;
		backupMusic = backmus.musName;
	}

	public  void  RestoreBackground () {(GlSingleton.I().Get("BackgroundManager") as BackgroundManager).ShowBG(backupBackground);}
	public  void  RestoreMusic () {
		var backmus = GlSingleton.I().Get("BackgroundMusicPlayer") as BackgroundMusicPlayer;
		backmus.Go(backupMusic);
	}
	#endregion 
	
	/// <summary>
	/// Always returns false. An empty name raises notLoaded, which leads to a message; in both
	/// cases inBackup is cleared.
	/// </summary>
	public  bool  LoadBackground () {
		
		if (newfilenameBack!=String.Empty) (GlSingleton.I().Get("BackgroundManager") as BackgroundManager).ShowBG(newfilenameBack);
		else notLoaded=true;
		inBackup=false;
		return false;
	}
	
	public  bool  LoadMusic () {

		if (newfilenameMusic!=String.Empty) {
			BackgroundMusicPlayer backmus = GlSingleton.I().Get("BackgroundMusicPlayer") as BackgroundMusicPlayer;
			backmus.Go(newfilenameMusic);
		}

		else notLoaded=true;
		inBackup=false;
		return false;
	}

	/// <summary>
	/// Shows the staged background without touching notLoaded or inBackup; DialogBack and
	/// RefreshLevel use it for previews.
	/// </summary>
	public  bool  RefreshBackground () {
		if (newfilenameBack!=String.Empty) (GlSingleton.I().Get("BackgroundManager") as BackgroundManager).ShowBG(newfilenameBack);
		return false;
	}
	
	public  bool  RefreshMusic () {
		if (newfilenameMusic!=String.Empty) {
			BackgroundMusicPlayer backmus = GlSingleton.I().Get("BackgroundMusicPlayer") as BackgroundMusicPlayer;
			backmus.Go(newfilenameMusic);
		}
		
		return false;
	}
	
	/// <summary>
	/// Deletes the staged level from the current game type folder and returns true when a delete
	/// was made. An empty name returns false without touching the disk.
	/// </summary>
	public  bool  DeleteLevel () {
		if (newfilename!=String.Empty) {
		System.IO.File.Delete(pathApp+listPath[currentGP]+newfilename+".plist");
		if(Stat.isLog) Debug.Log("Deleted file "+ pathApp+listPath[currentGP]+newfilename+".plist");
		return true;
		}
		
		return false;
		
	}
	
	/// <summary>
	/// Activates the area for currentGP, then waits for LevelUtils to load filename from the
	/// matching folder.
	/// </summary>
	public  IEnumerator  LoadLevel () {
		if (filename!=String.Empty) {
			SwitchGP();
			yield return  ((GlSingleton.I().Get("LevelUtils") as LevelUtils).StartCoroutine_Auto((GlSingleton.I().Get("LevelUtils") as LevelUtils).LoadLevel(pathApp+listPath[currentGP]+filename+".plist", currentGP)));
		}

		else notLoaded=true;
		inBackup=false;
	}
	
	/// <summary>
	/// Match3 counts are cleared and a TimeReset message is sent before saving; the caller waits
	/// for LevelUtils to write the file.
	/// </summary>
	public  IEnumerator  SaveLevel () {
		if (filename!=String.Empty) {
			SwitchGP();
			if (currentGP==0) { GlSingleton.I().GetGA().ClearCounts();}
			Msg.Call("TimeReset");
			yield return  ((GlSingleton.I().Get("LevelUtils") as LevelUtils).StartCoroutine_Auto((GlSingleton.I().Get("LevelUtils") as LevelUtils).SaveLevel(pathApp+listPath[currentGP]+filename+".plist", currentGP)));
			
		}
		
		else notSaved=true;
	}
	
	/// <summary>
	/// Previews a level without committing it. The plist goes into layersHash, non-empty Background
	/// and Music keys are applied, and the rest goes to the Match3 or Puzzle area. The hash is
	/// cleared before and after, so keys from an earlier file never carry over.
	/// </summary>
	public  IEnumerator  RefreshLevel () {
		if (newfilename!=String.Empty) {
			GlSingleton.I().ClearHash(layersHash);
			yield return  ((GlSingleton.I().Get("LevelUtils") as LevelUtils).StartCoroutine_Auto((GlSingleton.I().Get("LevelUtils") as LevelUtils).LoadPlist(pathApp+listPath[currentGP]+newfilename+".plist", layersHash)));

			var bg = (layersHash[("Background")] as String);
			if (bg != null && bg != String.Empty) {
				newfilenameBack = bg;
				RefreshBackground();
			}
			
			var m = (layersHash[("Music")] as String);
			if (m != null && m != String.Empty) {
				newfilenameMusic = m;
				RefreshMusic();
			}
			
			var _currentGP=currentGP;
			if (_currentGP==0)yield return  (GlSingleton.I().GetGA().StartCoroutine_Auto((GlSingleton.I().GetGA().UpdateFromLoad(layersHash))));
			else if (_currentGP==1)	 GlSingleton.I().GetPA().UpdateFromLoad(layersHash);
			else if (_currentGP==2) {}

			GlSingleton.I().ClearHash(layersHash);
			if(Stat.isLog) Debug.Log("Refresh file "+ pathApp+listPath[currentGP]+newfilename+".plist");
		}
		
		else notLoaded=true;
	}
	
	/// <summary>
	/// Takes one snapshot per dialog session: game type, background, music and, for Match3 or
	/// Puzzle, the area's save data. Match3 also records its game mode.
	/// </summary>
	public  void  BackupLevel () {
		if(!inBackup) {
			inBackup=true;
			backupGP=currentGP;
			
			BackupBackground();
			BackupMusic();
			
			var _currentGP=currentGP;
			if (_currentGP==0) {
				backupMode = GlSingleton.I().GetGA().gameMode;
				backupHash = GlSingleton.I().GetGA().GetForSave();
			}
			else if (_currentGP==1) backupHash = GlSingleton.I().GetPA().GetForSave();
			else if (_currentGP==2) {}
		}
	}
	
	/// <summary>
	/// Puts the area data back first, then game mode, background and music. It restores currentGP
	/// before SwitchGP, because the dialog's game type grid may have switched areas. Finally it
	/// clears the snapshot and inBackup.
	/// </summary>
	public  IEnumerator  RestoreLevel () {
		var _backupGP=backupGP;
		if (_backupGP==0) { 
			yield return GlSingleton.I().GetGA().StartCoroutine_Auto(GlSingleton.I().GetGA().UpdateFromLoad(backupHash));
			if (backupMode) Msg.Call("GameModeOn"); 
			else Msg.Call("GameModeOff");
		}
		
		else if (_backupGP==1) GlSingleton.I().GetPA().UpdateFromLoad(backupHash);
		else if (_backupGP==2) {}
		
		RestoreBackground();
		RestoreMusic();
		currentGP=backupGP;
		SwitchGP();
		GlSingleton.I().ClearHash(backupHash);
		inBackup=false;
		yield return null;
	}
	
	/// <summary>
	/// A copy of the skin Button in which every state uses the active look, so it always looks
	/// pressed. MyCustomToolbar draws unselected tabs with it, and the dialogs use it for their
	/// frames and buttons.
	/// </summary>
	public GUIStyle  ButtonUpStyle () {
		if (buttonUpStyle == null) {
			buttonUpStyle = new GUIStyle (styleButton);
			buttonUpStyle.name = "ButtonUp";
			buttonUpStyle.normal = buttonUpStyle.active;
			buttonUpStyle.hover = buttonUpStyle.active;
			buttonUpStyle.onNormal = buttonUpStyle.active;
			buttonUpStyle.onHover = buttonUpStyle.active;
			buttonUpStyle.onActive = buttonUpStyle.active;
			buttonUpStyle.focused = buttonUpStyle.active;
			buttonUpStyle.onFocused = buttonUpStyle.active;
		}
		return buttonUpStyle;
	}
	
	/// <summary>
	/// Fixed 40x40 toggle used to draw piece textures in the Pieces window.
	/// </summary>
	public GUIStyle  TextureStyle () {
		if (textureStyle == null) {
			textureStyle = new GUIStyle (styleToggle);
			textureStyle.fixedWidth = 40;
			textureStyle.fixedHeight = 40;
		}
		return textureStyle;
	}
	
	#region Boxes
	
	/// <summary>
	/// Draws every label in a vertical stack. Clicking the selected tab returns -1, which closes
	/// it; clicking another returns that index. Empty labels draw a 60-pixel spacer, and Pieces,
	/// Blocks and Reset Level are 60 pixels tall.
	/// </summary>
	public int  MyCustomToolbar ( String[] labels,   int  selection) {
		
		var different = false;
		for(int i = 0; i < labels.Length; i++) {
			if(labels[i]== String.Empty) {
				GUILayout.Box(String.Empty, GUILayout.Height(60));
			}
			else {
				if(labels[i]== "Pieces" || labels[i]== "Blocks" || labels[i]== "Reset Level") different = GUILayout.Button(labels[i], ((selection != i)?ButtonUpStyle():styleButton), GUILayout.Height(60));
				else different = GUILayout.Button(labels[i],((selection != i)?ButtonUpStyle():styleButton));
				if(different) {
					if(!(selection == i)) selection = i;
					else selection = -1;
				}
			}
		}
		
		return selection;
	}
	
	public int  MessageBox ( String  msg) {
		return MessageBox(msg, false);
	}	
	
	/// <summary>
	/// Returns -1 on every pass until OK (1) or Cancel (0) is clicked, and keeps inMessage true
	/// while shown. With showGP the box is 150 pixels tall instead of 100 and includes the game
	/// type grid.
	/// </summary>
	public int  MessageBox ( String  msg,   bool  showGP) {
		inMessage = true;
		
		if (showGP) BoxHeight=150;
		else BoxHeight=100;
		GUILayout.BeginArea(new Rect(Screen.width*0.5f-150,(Screen.height-BoxHeight)*0.5f-75,300,BoxHeight));
		GUI.Box(new Rect(0,0,300,BoxHeight), "", ButtonUpStyle());
		
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label(msg);
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal ();
		
		GUILayout.FlexibleSpace();
		if (showGP) {
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		// Writes the grid choice straight into currentGP; New reads it after OK.
		currentGP = GUILayout.SelectionGrid(currentGP, listGP, listGP.Length);
		
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal ();
		GUILayout.FlexibleSpace();
		}
		
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		if (GUILayout.Button("OK", ButtonUpStyle())) {
			inMessage = false;
			return 1;
		}
		
		GUILayout.Space(10);
		
		if (GUILayout.Button("Cancel", ButtonUpStyle())) {
			inMessage = false;
			return 0;
		}	
		
		
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal ();
		
		GUILayout.FlexibleSpace();
		GUILayout.EndArea();
		return -1;
	}
	
	/// <summary>
	/// One-button notice that returns 0 when OK is clicked and -1 while still shown.
	/// </summary>
	public int  MessageOK ( String  msg) {
		inMessage = true;
		
		GUILayout.BeginArea(new Rect(Screen.width*0.5f-150,Screen.height*0.5f-50,300,100));
		GUI.Box(new Rect(0,0,300,100), "", ButtonUpStyle());
		
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label(msg);
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal ();
		
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		if (GUILayout.Button("OK", ButtonUpStyle())) {
			inMessage = false;
			return 0;
		}
		
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal ();

		GUILayout.FlexibleSpace();
		GUILayout.EndArea();
		return -1;
	}
	
	/// <summary>
	/// Reads the folder only when needRefresh is set and keeps base names only. It uses 10 columns,
	/// numRow = count/10, height 350 + (numRow-9)*25 and width 500 + maxChar*30. For 23 files with
	/// 8-character names: numRow 2, height 175, width 740.
	/// </summary>
	public  void  CalcBox () {
		if(needRefresh) {
			needRefresh = false;

			filelist = System.IO.Directory.GetFiles(pathApp+listPath[currentGP],"*.plist");
			
			if (filelist != null)
			for(int i = 0; i < filelist.Length; i++) {filelist[i] = System.IO.Path.GetFileNameWithoutExtension(filelist[i]);}
		}
		
		numCol = 10;
		maxChar = 10;
		
		if (filelist != null)
		{
			numRow = (filelist.Length)/numCol;
			
			maxChar = 0;
			for(int i = 0; i < filelist.Length; i++) {if(filelist[i].Length > maxChar) maxChar = filelist[i].Length;}
		}
		
		
		BoxHeight = 350 + ((numRow - 9) * 25);
		BoxWidth = 500 + (maxChar*((numCol - 5)*6));
	}
	
	/// <summary>
	/// Uses one column per 10 backgrounds, clamped to 1..3. For 25 names of 12 characters: 2
	/// columns, numRow 12, height 300 + 75 = 375, width 550 + 12*6 = 622.
	/// </summary>
	public  void  CalcBoxBack () {
		filelistBack = (GlSingleton.I().Get("BackgroundManager") as BackgroundManager).GetList();
		numCol = (filelistBack.Length) / 10;
		if (numCol == 0)  numCol = 1;
		if (numCol > 3)  numCol = 3;
		maxChar = 10;
		
		if (filelistBack != null)
		{
			numRow = (filelistBack.Length)/numCol;
			
			maxChar = 0;
			for(int i = 0; i < filelistBack.Length; i++) {if(filelistBack[i].Length > maxChar) maxChar = filelistBack[i].Length;}			
		}
		BoxHeight = 300 + ((numRow - 9) * 25);
		BoxWidth = 550 + (maxChar*((numCol - 1)*6));
	}	
	
	/// <summary>
	/// The four fixed names give 4/10 = 0 columns, which is raised to 1. Then numRow is 4 and
	/// height 300 - 125 = 175, and the width stays 300 because (numCol-1) is 0.
	/// </summary>
	public  void  CalcBoxMusic () {

		numCol = (filelistMusic.Length) / 10;
		if (numCol == 0)  numCol = 1;
		if (numCol > 3)  numCol = 3;
		maxChar = 10;
		
		if (filelistMusic != null)
		{
			numRow = (filelistMusic.Length)/numCol;
			
			maxChar = 0;
			for(int i = 0; i < filelistMusic.Length; i++) {if(filelistMusic[i].Length > maxChar) maxChar = filelistMusic[i].Length;}			
		}
		BoxHeight = 300 + ((numRow - 9) * 25);
		BoxWidth = 300 + (maxChar*((numCol - 1)*6));
	}
	#endregion
	
	/// <summary>
	/// Searches every scenario table for an entry whose part after '/' equals fname. On the first
	/// match it sets GameType to that table's key and LevelNumber to the entry key, which must be
	/// decimal text. Hashtable order is unspecified, so a name listed twice may match either entry;
	/// no match changes nothing.
	/// </summary>
	public  void  GameParamFromName ( String  fname) {
		
		var scen = GlSingleton.I().GetHashtable("Scenario");
		
		Hashtable hst = null;
		string st = null;
		string[] wr = null;
		string dr= "/";
		int iv = 0;
		
		foreach (string ibse in scen.Keys){
			hst = (scen[ibse] as Hashtable);
			foreach (string ins in hst.Keys){
				st = (hst[ins] as String);
				wr = st.Split(dr[0]);
				
				// Entries without a '/' cannot name a file and are skipped.
				if (wr.Length < 2) continue;
				if (wr[1] == fname) {
					
					GlSingleton.I().ReReg("GameType", ibse);
					iv = System.Convert.ToInt32((ins as String));
					GlSingleton.I().ReReg("LevelNumber", iv);
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// File dialog shared by Load, Save As and Delete. Its first pass copies filename into the
	/// field and clears the selection. Changing the game type grid switches area and folder.
	/// Returns 2 for Play (Load only), 1 for OK, 0 for Cancel and -1 while open.
	/// </summary>
	public  int  DialogBox ( String  msg) {
		if (!inMessage) {
			newfilename=filename;
			selected=-1;
		}
		inMessage = true;
		
		CalcBox();
		
		GUILayout.BeginArea(new Rect((Screen.width-BoxWidth)*0.5f,(Screen.height-BoxHeight)*0.5f,BoxWidth,BoxHeight));
		GUI.Box(new Rect(0,0,BoxWidth,BoxHeight), "", ButtonUpStyle());
		
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label(msg);
		// The typed name is capped at 15 characters.
		newfilename = GUILayout.TextField(newfilename, 15, GUILayout.MinWidth(150));
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal ();
		
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		var _currentGP=currentGP;
		currentGP = GUILayout.SelectionGrid(currentGP, listGP, listGP.Length);
		if (_currentGP!=currentGP)
		{
			needRefresh = true;
			SwitchGP();
		}
		
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal ();
		
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		
		if (filelist != null){
			var _selected=selected;
			selected = GUILayout.SelectionGrid(selected, filelist, numCol);
			// In Load and Delete, a selected cell overwrites the field on every pass, so typed
			// text only sticks in Save As or when nothing is selected.
			if ((_selected != selected) || checkLoad || checkDelete)
			if (filelist != null && selected < filelist.Length && selected > -1) {
				newfilename = filelist[selected];
				// Picking a new cell previews it through RefreshLevel, except in Save As, where
				// the scene must stay as it is to be saved.
				if (_selected != selected && !checkSaveAs) StartCoroutine_Auto(RefreshLevel());
				
			}
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal ();
		
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		if (checkLoad) {
			
			if (GUILayout.Button("Play", ButtonUpStyle())) {
				filename = newfilename;
				GameParamFromName(filename);
				inMessage = false;
				return 2;
			}
			
			GUILayout.Space(10);
		}

		if (GUILayout.Button("OK", ButtonUpStyle())) {
			// Delete keeps filename and the game parameters as they are; the file to delete is
			// read from newfilename.
			if (!checkDelete) {
				filename = newfilename;
				GameParamFromName(filename);	
			}
			inMessage = false;
			return 1;
		}
		
		GUILayout.Space(10);
		
		if (GUILayout.Button("Cancel", ButtonUpStyle())) {
			inMessage = false;
			return 0;
		}	
		
		
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal ();
		
		GUILayout.FlexibleSpace();
		GUILayout.EndArea();
		
		return -1;
	}
	
	/// <summary>
	/// Background picker, with a 50-character field, a preview image and a live-view toggle. The
	/// return codes match DialogBox, without Play.
	/// </summary>
	public  int  DialogBack ( String  msg) {
		if (!inMessage) {
			newfilenameBack=filenameBack;
			selectedBack=-1;
		}
		inMessage = true;

		CalcBoxBack();
		
		GUILayout.BeginArea(new Rect((Screen.width-BoxWidth)*0.5f,(Screen.height-BoxHeight)*0.5f,BoxWidth,BoxHeight));
		GUI.Box(new Rect(0,0,BoxWidth,BoxHeight), "", ButtonUpStyle());
		
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label(msg);
		newfilenameBack = GUILayout.TextField(newfilenameBack, 50, GUILayout.MinWidth(150));
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal ();
		
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		
		if (filelistBack != null){
			var _selectedBack=selectedBack;
			selectedBack = GUILayout.SelectionGrid(selectedBack, filelistBack, numCol);
			if (_selectedBack != selectedBack)
			if (filelistBack != null && selectedBack < filelistBack.Length && selectedBack > -1) {
				newfilenameBack = filelistBack[selectedBack];
				// Loads the "<name>_Preview" texture from the Resources Background folder for the
				// preview box.
				previewTexture = Resources.Load("Background/"+newfilenameBack+"_Preview", typeof(Texture2D)) as Texture;
				if (liveView) RefreshBackground();
			}
		}
		GUILayout.FlexibleSpace();
		
		GUILayout.BeginVertical();
		GUILayout.Box(previewTexture, GUILayout.MaxHeight(192),  GUILayout.MaxWidth(256));
		// While the toggle is on, RefreshBackground runs on every pass, so edits to the field show
		// in the scene at once.
		if (GUILayout.Toggle(liveView," Refresh Background in Scene")) {
			liveView = true;
			RefreshBackground();
		}
		else  liveView = false;

		GUILayout.EndVertical();
		
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal ();
		
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		if (GUILayout.Button("OK", ButtonUpStyle())) {
			if (!checkDelete) filenameBack = newfilenameBack;
			inMessage = false;
			return 1;
		}
		
		GUILayout.Space(10);
		
		if (GUILayout.Button("Cancel", ButtonUpStyle())) {
			inMessage = false;
			return 0;
		}	
		
		
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal ();
		
		GUILayout.FlexibleSpace();
		GUILayout.EndArea();
		
		return -1;
	}
	
	
	/// <summary>
	/// Music picker; picking a cell plays the track at once, and Cancel in CheckCommand plays
	/// backupMusic again.
	/// </summary>
	public  int  DialogMusic ( String  msg) {
		if (!inMessage) {
			newfilenameMusic=filenameMusic;
			selectedMusic=-1;
		}
		inMessage = true;

		CalcBoxMusic();
		
		GUILayout.BeginArea(new Rect((Screen.width-BoxWidth)*0.5f,(Screen.height-BoxHeight)*0.5f,BoxWidth,BoxHeight));
		GUI.Box(new Rect(0,0,BoxWidth,BoxHeight), "", ButtonUpStyle());
		
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label(msg);
		newfilenameMusic = GUILayout.TextField(newfilenameMusic, 50, GUILayout.MinWidth(150));
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal ();
		
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		
		if (filelistMusic != null){
			var _selectedMusic=selectedMusic;
			selectedMusic = GUILayout.SelectionGrid(selectedMusic, filelistMusic, numCol);
			if (_selectedMusic != selectedMusic)
			if (filelistMusic != null && selectedMusic < filelistMusic.Length && selectedMusic > -1) {
				newfilenameMusic = filelistMusic[selectedMusic];

				BackgroundMusicPlayer backmus = GlSingleton.I().Get("BackgroundMusicPlayer") as BackgroundMusicPlayer;
				backmus.Go(newfilenameMusic);
			}
		}
		GUILayout.FlexibleSpace();
		
		GUILayout.BeginVertical();
		
		GUILayout.EndVertical();
		
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal ();
		
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		if (GUILayout.Button("OK", ButtonUpStyle())) {
			if (!checkDelete) filenameMusic = newfilenameMusic;
			inMessage = false;
			return 1;
		}
		
		GUILayout.Space(10);
		
		if (GUILayout.Button("Cancel", ButtonUpStyle())) {
			inMessage = false;
			return 0;
		}	
		
		
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal ();
		
		GUILayout.FlexibleSpace();
		GUILayout.EndArea();
		
		return -1;
	}
	
	/// <summary>
	/// Draws the body of the popup for tab windowID. It first records the label as EditWidowName
	/// for CheckSecondMouse. Dialog buttons only raise flags, are ignored while inMessage is true,
	/// and reload the popup timer.
	/// </summary>
	public  void  WindowFunction ( int  windowID ) {
		
		var gs = (GlSingleton.I().Get("GraphicUtils") as GraphicUtils);
		bool b, v;
		int vi, vtb;
		string sSTR = null;
		
		GlSingleton.I().ReReg("EditWidowName", toolbarStrings[windowID]);
		
		
		
		switch(toolbarStrings[windowID]){
		case "File":
			// The full File menu appears only in CheatMode 2; otherwise only Load and Exit are
			// offered.
			if(GlSingleton.I().GetInt("CheatMode") == 2) 
			{
				b = GUILayout.Button("New", styleButton);
				if(b && !inMessage) {
					countPopUpTime = popUpTime;
					checkNew = true;
				}
				
				b = GUILayout.Button("Load...", styleButton);
				if(b && !inMessage) {
					countPopUpTime = popUpTime;
					checkLoad = true;
				}
				
				b = GUILayout.Button("Save", styleButton);
				if(b && !inMessage) {
					countPopUpTime = popUpTime;
					checkSave = true;
				}
				
				b = GUILayout.Button("Save As...", styleButton);
				if(b && !inMessage) {
					countPopUpTime = popUpTime;
					checkSaveAs = true;
				}

				
				b = GUILayout.Button("Delete...", styleButton);
				if(b && !inMessage) {
					countPopUpTime = popUpTime;
					checkDelete = true;
				}

				b = GUILayout.Button("Exit", styleButton);
				if(b && !inMessage){
					countPopUpTime = popUpTime;
					checkExit = true;
				}
			}
			else
			{
				b = GUILayout.Button("Load...", styleButton);
				if(b && !inMessage) {
					countPopUpTime = popUpTime;
					checkLoad = true;
				}

				b = GUILayout.Button("Exit", styleButton);
				if(b && !inMessage){
					countPopUpTime = popUpTime;
					checkExit = true;
				}
			}
			break;
		case "Tools":
			// These three buttons leave exactly one of the Borders, Pieces and Blocks panels
			// active.
			b = GUILayout.Button("Borders", styleButton);
			if(b) {
				countPopUpTime = popUpTime;
				(GlSingleton.I().Get("BordersPanel") as LayerBody).Active(true);
				(GlSingleton.I().Get("PiecesPanel") as LayerBody).Active(false);
				(GlSingleton.I().Get("BlocksPanel") as LayerBody).Active(false);
			}
			
			b = GUILayout.Button("Pieces", styleButton);
			if(b) {
				countPopUpTime = popUpTime;
				(GlSingleton.I().Get("BordersPanel") as LayerBody).Active(false);
				(GlSingleton.I().Get("PiecesPanel") as LayerBody).Active(true);
				(GlSingleton.I().Get("BlocksPanel") as LayerBody).Active(false);
			}
			
			b = GUILayout.Button("Blocks", styleButton);
			if(b) {
				countPopUpTime = popUpTime;
				(GlSingleton.I().Get("BordersPanel") as LayerBody).Active(false);
				(GlSingleton.I().Get("PiecesPanel") as LayerBody).Active(false);
				(GlSingleton.I().Get("BlocksPanel") as LayerBody).Active(true);
			}
			
			
			b = GUILayout.Button("Backgrounds...", styleButton);
			if(b && !inMessage) {
				countPopUpTime = popUpTime;
				checkBack = true;
			}

			b = GUILayout.Button("Musics...", styleButton);
			if(b && !inMessage) {
				countPopUpTime = popUpTime;
				checkMusic = true;
			}



			break;
		case "Edit":
			b = GUILayout.Button("Fill empty", styleButton);
			if(b && !inMessage) {
				checkFillEmpty = true;
				countPopUpTime = popUpTime;
			}
			b = GUILayout.Button("Fill zero", styleButton);
			if(b && !inMessage) {				
				checkFillZero = true;
				countPopUpTime = popUpTime;
			}
			b = GUILayout.Button("Fill 1 piece", styleButton);
			if(b && !inMessage) {
				checkFillZeroOne = true;
				countPopUpTime = popUpTime;
			}

			b = GUILayout.Button("Clear pieces", styleButton);
			if(b && !inMessage) {
				checkClearPieces = true;
				countPopUpTime = popUpTime;
			}
			b = GUILayout.Button("Clear blocks", styleButton);
			if(b && !inMessage) {
				checkClearBlocks = true;
				countPopUpTime = popUpTime;
			}
			break;
		case "Options":
			// Each option reads the current state, draws a toggle and acts only when the toggle
			// differs, so nothing runs on passes without a click.
			b = GlSingleton.I().GetGO("GridAnchor").active;
			v = GUILayout.Toggle(b, "Grid");
			if(v != b) {
				countPopUpTime = popUpTime;
				GlSingleton.I().GetGO("GridAnchor").SetActiveRecursively(v);
			}
			
			b = GlSingleton.I().GetGA().textLabel;
			v = GUILayout.Toggle(b, "Text Label");
			if(v != b) {
				countPopUpTime = popUpTime;
				GlSingleton.I().GetGA().ToggleLabel();
			}
			
			b = GlSingleton.I().GetGA().gameMode;
			v = GUILayout.Toggle(b, "Game Mode");
			if(v != b) {
				countPopUpTime = popUpTime;
				if (v) Msg.Call("GameModeOn");
				else Msg.Call("GameModeOff");
			}
			
			
			b = GlSingleton.I().GetBoolean("Edit");
			v = GUILayout.Toggle(b, "EditWide");
			if(v != b) {
				countPopUpTime = popUpTime;
				
				// The three screen toggles each call ChangeRes with the changed value and the
				// other two current settings.
				gs.StartCoroutine_Auto(gs.ChangeRes(GlSingleton.I().GetConfigBoolean("FullScreen"), v, GlSingleton.I().GetConfigBoolean("AsDesk")));
				
			}
			
			b = GlSingleton.I().GetConfigBoolean("AsDesk");
			v = GUILayout.Toggle(b, "As Desktop");
			if(v != b) {
				countPopUpTime = popUpTime;
				
				gs.StartCoroutine_Auto(gs.ChangeRes(GlSingleton.I().GetConfigBoolean("FullScreen"), (bool)GlSingleton.I().Get("Edit"), v));
			}
			
			b = GlSingleton.I().GetConfigBoolean("FullScreen");
			v = GUILayout.Toggle(b, "Full screen");
			if(v != b) {
				countPopUpTime = popUpTime;
				
				gs.StartCoroutine_Auto(gs.ChangeRes(v, (bool)GlSingleton.I().Get("Edit"), GlSingleton.I().GetConfigBoolean("AsDesk")));
			}
			
			b = GlSingleton.I().GetGA().GetActive();
			v = GUILayout.Toggle(b, "GameArea enable");
			if(v != b) {
				countPopUpTime = popUpTime;
				GlSingleton.I().GetGA().StartCoroutine_Auto(GlSingleton.I().GetGA().Active(v));
				
			}
			
			// This toggle always starts checked; unchecking it destroys this component, which
			// removes the whole menu.
			b = true;
			v = GUILayout.Toggle(b, "GUI enable");
			if(v != b) {
				countPopUpTime = popUpTime;
				
				Destroy(this);
			}
			break;
		case "Borders":
			(GlSingleton.I().Get("BordersPanel") as LayerBody).Active(true);
			(GlSingleton.I().Get("PiecesPanel") as LayerBody).Active(false);
			(GlSingleton.I().Get("BlocksPanel") as LayerBody).Active(false);
			break;

		case "Puzzle":
			b = GUILayout.Button("4 x 6", styleButton);
			// Puzzle sizes apply only when the puzzle game type is current and no dialog is open.
			if(b && !inMessage && currentGP == 1) {
				countPopUpTime = popUpTime;
				GlSingleton.I().GetPA().StartCoroutine_Auto(GlSingleton.I().GetPA().SetSize(new Vector2(4,6)));
			}
			
			b = GUILayout.Button("5 x 8", styleButton);
			if(b && !inMessage && currentGP == 1) {
				countPopUpTime = popUpTime;
				GlSingleton.I().GetPA().StartCoroutine_Auto(GlSingleton.I().GetPA().SetSize(new Vector2(5,8)));
			}
			
			b = GUILayout.Button("6 x 9", styleButton);
			if(b && !inMessage && currentGP == 1) {
				countPopUpTime = popUpTime;
				GlSingleton.I().GetPA().StartCoroutine_Auto(GlSingleton.I().GetPA().SetSize(new Vector2(6,9)));
			}
			
			b = GUILayout.Button("7 x 10", styleButton);
			if(b && !inMessage && currentGP == 1) {
				countPopUpTime = popUpTime;
				GlSingleton.I().GetPA().StartCoroutine_Auto(GlSingleton.I().GetPA().SetSize(new Vector2(7,10)));
			}
			
			b = GUILayout.Button("8 x 12", styleButton);
			if(b && !inMessage && currentGP == 1) {
				countPopUpTime = popUpTime;
				GlSingleton.I().GetPA().StartCoroutine_Auto(GlSingleton.I().GetPA().SetSize(new Vector2(8,12)));
			}
			
			
			GUILayout.BeginHorizontal();
			GUILayout.Label("Num: (0-11)", GUILayout.Width(40));
			
			vi = GlSingleton.I().GetPA().persnum;
			
			sSTR = GUILayout.TextField(System.Convert.ToString(vi), 2, GUILayout.Width(30));
			// The timer is reloaded on every pass, so the Puzzle window stays open as long as it
			// is showing.
			countPopUpTime = popUpTime;
			try {
				// Non-numeric text keeps the old value; numbers are clamped, so typing 15 gives
				// 11.
				vtb = System.Convert.ToInt16(sSTR);
				vtb=Mathf.Clamp(vtb, 0, 11);	
			}
			catch (Exception) {
				vtb = vi;
			}
			if (vtb != vi) {
				GlSingleton.I().GetPA().SetMainTexture(vtb);
				GlSingleton.I().GetPA().StartCoroutine_Auto(GlSingleton.I().GetPA().SetSize(GlSingleton.I().GetPA().sz));
			}
			GUILayout.EndHorizontal();
			break;

		
		case "HiddObj":
			// Each index from 1 upward has a left and a right object, and switching one on
			// switches its partner off. Index 0 is not listed, and the horight array must be at
			// least as long as holeft.
			if (HiddenObjectArea.actived) {
				var _holeft=GlSingleton.I().GetHO().holeft;
				var _horight=GlSingleton.I().GetHO().horight;
				
				countPopUpTime = popUpTime;
				GUILayout.BeginHorizontal();
				GUILayout.BeginVertical();
				for(int i = 1; i < GlSingleton.I().GetHO().holeft.Length; i++){
					b = _holeft[i].gameObject.active;
					v = GUILayout.Toggle(b,(_holeft[i].gameObject as GameObject).name);
					if (v != b) {
						_holeft[i].gameObject.active  = v;
						_horight[i].gameObject.active = !v;
					}
				}
				GUILayout.EndVertical();
				GUILayout.BeginVertical();
				for(int i = 1; i < GlSingleton.I().GetHO().horight.Length; i++){
					b = _horight[i].gameObject.active;
					v = GUILayout.Toggle(b, (_horight[i].gameObject as GameObject).name);
					if (v != b) {
						_horight[i].gameObject.active  = v;
						_holeft[i].gameObject.active = !v;
					}
				}
				GUILayout.EndVertical();
				GUILayout.EndHorizontal();
			}
			break;
		case "Time":
			countPopUpTime = popUpTime;
			GUILayout.BeginHorizontal();
			GUILayout.Label("Time required (s): ", GUILayout.Width(100));
			// LevelTime is created as 0 on first use, so GetInt always finds it.
			if(GlSingleton.I().Cont("LevelTime") == false)  GlSingleton.I().Reg("LevelTime", 0);
			
			vi = GlSingleton.I().GetInt("LevelTime");
			sSTR = GUILayout.TextField(System.Convert.ToString(vi), 4, GUILayout.Width(40));
			// Up to 4 digits; an empty or non-numeric field keeps the previous time.
			try {
				vtb = System.Convert.ToInt32(sSTR);
			}
			catch (Exception) {
				vtb = vi;
			}
			if (vi != vtb)  GlSingleton.I().ReReg("LevelTime", vtb);
			GUILayout.EndHorizontal();
			break;
		case "Pieces":
			countPopUpTime = popUpTime;
			
			var LP = GlSingleton.I().GetGA().GetLayer("Pieces") as LayerPieces;
			var LPn = GlSingleton.I().GetGA().GetLayer("PiecesPanel");
			
			// Iterates a clone, so changes made to eldict while the loop runs do not affect it.
			// Key 0 is skipped, and keys must be boxed ints.
			var tempdict = ((LP.eldict as Hashtable).Clone() as Hashtable);
			
			GUILayout.BeginHorizontal();
			GUILayout.BeginVertical();
			int jv = 0;
			foreach (int i in tempdict.Keys) {
			
			if(i !=0) {
				GUILayout.BeginHorizontal();
				
				b = ((tempdict[i] as Element).elenable);
				v = GUILayout.Toggle( b, LP.GetTexture(i), TextureStyle());
				// Enable state is kept in both the layer and the panel layer, and the panel is
				// rebuilt from the layer after each change.
				if(v != b) {
					LP.GetDictElement(i).elenable = v;
					LPn.GetDictElement(i).elenable = v;
					GlSingleton.I().GetGA().CreatePanel(LPn, LP);
				}
				
				vi = (tempdict[i] as Element).elcollapserequired;
				sSTR = GUILayout.TextField(System.Convert.ToString(vi), 4, GUILayout.Width(40));
				try {
					vtb = System.Convert.ToInt16(sSTR);
				}
				catch (Exception) {
					vtb = vi;
				}
				if (vtb != vi) LP.GetDictElement(i).elcollapserequired = vtb;
				
				GUILayout.Space(10);
				GUILayout.EndHorizontal ();
				
				jv++;
				// Starts a new column after every 5 listed pieces.
				if (jv % 5 == 0) {
					GUILayout.EndVertical();
					GUILayout.BeginVertical();
				}
				
			}
			
			}
			
			
			GUILayout.EndVertical();
			GUILayout.EndHorizontal();
			
			(GlSingleton.I().Get("BordersPanel") as LayerBody).Active(false);
			(GlSingleton.I().Get("PiecesPanel") as LayerBody).Active(true);
			(GlSingleton.I().Get("BlocksPanel") as LayerBody).Active(false);
			break;
		case "Blocks":
			// The BlocksRequired toggle is stored globally, and SetPiecesBar is sent so the bar
			// picks up the change.
			b = GlSingleton.I().GetBoolean("BlocksRequired");
			v = GUILayout.Toggle(b, "Blocks required");
			if(v != b) {
				countPopUpTime = popUpTime;
				GlSingleton.I().ReReg("BlocksRequired", v);
				Msg.Call("SetPiecesBar");
			}
			(GlSingleton.I().Get("BordersPanel") as LayerBody).Active(false);
			(GlSingleton.I().Get("PiecesPanel") as LayerBody).Active(false);
			(GlSingleton.I().Get("BlocksPanel") as LayerBody).Active(true);
			break;	
		case "Reset Level":
			// Raises the reset request on each pass while the tab is open, unless a level is
			// already loading.
			if (!GlSingleton.I().GetBoolean("LevelOnLoad")) checkResetLevel = true;
			
			break;
		case "Magic":
			countPopUpTime = popUpTime;
			
			// MagicTable is created empty on first use, and each console's Person and Artifact
			// values default to 0 when missing.
			if (!GlSingleton.I().Cont("MagicTable")) {
				GlSingleton.I().Reg("MagicTable", new Hashtable());
				if (Stat.isLog) Debug.Log("Create new MagicTable");
			}
			var ht = GlSingleton.I().GetHashtable("MagicTable"); 
			
			GUILayout.BeginHorizontal();
			for (int i = 0; i < 3; i++) {
				GUILayout.BeginVertical();
				GUILayout.Label("Console"+i, GUILayout.Width(80));
				GUILayout.Space(10);
				
				GUILayout.BeginHorizontal();
				GUILayout.BeginVertical();
				
				GUILayout.Label("Pers", GUILayout.Width(40));
				if (!ht.Contains("Person"+i)) {
					ht.Add("Person"+i, 0);
					if (Stat.isLog) Debug.Log("Add Person"+i+"= 0 in MagicTable");
				}
				vi = (int)(ht["Person"+i]);
				// Two-character fields; after each change the value is stored back in MagicTable
				// and SetPersonBar is sent.
				sSTR = GUILayout.TextField(System.Convert.ToString(vi), 2, GUILayout.Width(20));
				try {
					vtb = System.Convert.ToInt16(sSTR);
				}
				catch (Exception) {
					vtb = vi;
				}
				if (vtb != vi) { ht["Person"+i] = vtb; Msg.Call("SetPersonBar");
				}
				GUILayout.EndVertical();
				
				GUILayout.BeginVertical();
				
				GUILayout.Label("Art", GUILayout.Width(40));
				if (!ht.Contains("Artifact"+i)) {
					ht.Add("Artifact"+i, 0);
					if (Stat.isLog) Debug.Log("Add Artifact"+i+"= 0 in MagicTable");
				}
				vi = (int)(ht["Artifact"+i]);
				sSTR = GUILayout.TextField(System.Convert.ToString(vi), 2, GUILayout.Width(20));
				try {
					vtb = System.Convert.ToInt16(sSTR);
				}
				catch (Exception) {
					vtb = vi;
				}
				if (vtb != vi) { ht["Artifact"+i] = vtb; Msg.Call("SetPersonBar");
				}
				GUILayout.EndVertical();
				
				GUILayout.EndHorizontal();
				GUILayout.EndVertical(); 
			}
			
			GUILayout.EndHorizontal();
			break;
		}
		
	}
	
	public void  Main () {}
}
