/*
 * Loads and saves game levels, using the registry reached through GlSingleton.I() as shared flags
 * between coroutines. LevelFromScenario or LevelFromEditor looks up a file name in the "Scenario"
 * table. StartLevel then copies that plist into the player's folder, waits for the page flip to
 * set "FlipPageEnable", activates the matching gameplay component and runs LoadLevel. LoadLevel
 * reads the plist and hands the table to that component. DoFlipPage starts when a "FlipPage"
 * message arrives; it waits for LoadLevel to clear "BackOnLoad" before showing the loaded
 * background and music and finishing the roll. Plist reads, writes and copies run on PlistThread
 * objects, which are tracked in a static table for IsWork and OnApplicationQuit.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LevelUtils : MonoBehaviour
{
    /// <summary>
    /// Set by the message callback and consumed in Update, so the flip coroutine is started from
    /// the frame loop, and several FlipPage messages arriving within one frame start at most one
    /// flip.
    /// </summary>
    private bool doFlipPage = false;
    /// <summary>
    /// Keeps the previous screenshot so it can be destroyed when the next capture replaces it on
    /// the page material; each flip leaves exactly one captured texture alive.
    /// </summary>
    private Texture2D lastRollTex = null;
    /// <summary>
    /// Registered only while enabled and removed in OnDisable with the same callback, so a disabled
    /// object ignores FlipPage.
    /// </summary>
    public void OnEnable() => Msg.AddListener("FlipPage", FlipPage);
    public void OnDisable() => Msg.RemoveListener("FlipPage", FlipPage);
    public void FlipPage() => doFlipPage = true;
    public void Update() 
    {
        if(doFlipPage){
            doFlipPage = false;
            // A flip starts only when "FlipPageProcess" is absent or false; DoFlipPage sets it
            // true before its first yield and false at its end, so a request arriving mid-flip is
            // dropped rather than queued.
            if(!GlSingleton.I().Cont("FlipPageProcess") || !GlSingleton.I().GetBoolean("FlipPageProcess")) StartCoroutine(DoFlipPage());
        }
    }
    
    /* Page Flip Animation */
	public IEnumerator DoFlipPage()
	{
		GlSingleton.I().ReReg("FlipPageProcess", true);
		GameObject rollPage = (GameObject)GlSingleton.I().Get("RollPage");
		Renderer mngRenderer = null;
		if (rollPage) {
			// The page is shifted 100 units along x while its roll is stopped and rewound; the
			// shift is undone a few lines below once the renderer is hidden.
			Vector3 pos = rollPage.transform.position;
			pos.x += 100;
			rollPage.transform.position = pos;
			rollPage.animation.Stop("roll");	
			rollPage.animation.Rewind("roll");
			// The cast assumes a SkinnedMeshRenderer exists among the page's children.
			mngRenderer = (Renderer)rollPage.GetComponentInChildren(typeof(SkinnedMeshRenderer));
			mngRenderer.renderer.enabled = false;
			pos = rollPage.transform.position;
			pos.x -= 100;
			rollPage.transform.position = pos;
			Rect rScreen = (Rect)GlSingleton.I().Get("ScreenRect");
			// The texture takes the size of the registered "ScreenRect"; a 1024x768 rect gives a
			// 1024x768 ARGB32 texture without mipmaps.
			Texture2D mngRollTex  = new Texture2D((int)rScreen.width, (int)rScreen.height, TextureFormat.ARGB32, false);
			// ReadPixels must run after the frame has rendered, so the capture waits for end of
			// frame; because the page renderer is hidden, the image shows the scene without the
			// page.
			yield return new WaitForEndOfFrame();
			mngRollTex.ReadPixels(rScreen, 0, 0, false);
			mngRollTex.Apply();
			yield return null;
			// The screenshot becomes the page's texture, so the page that rolls away looks like
			// the current screen.
			mngRenderer.renderer.material.mainTexture = mngRollTex;
			if (lastRollTex) Destroy(lastRollTex);
			lastRollTex = mngRollTex;
			pos = rollPage.transform.position;
			// Only x and y come from the "Center" object; the page keeps its own z.
			pos.x = GlSingleton.I().GetGO("Center").transform.position.x;
			pos.y = GlSingleton.I().GetGO("Center").transform.position.y;
			rollPage.transform.position = pos;
			mngRenderer.renderer.enabled = true;
			rollPage.animation["roll"].speed = 1.5f;	//speed adjust
			// The roll plays for a single frame and is stopped. FlipPageEnable then turns true,
			// which releases StartLevel's wait.
			rollPage.animation.Play();
			yield return new WaitForEndOfFrame();
			rollPage.animation.Stop();
			GlSingleton.I().ReReg("FlipPageEnable", true);
		}
		while (!GlSingleton.I().Cont("BackOnLoad") || GlSingleton.I().GetBoolean("BackOnLoad")) yield return new WaitForSeconds(0.03f);
		if (GlSingleton.I().Cont("LoadedBackground")) {
			string backname = GlSingleton.I().GetString("LoadedBackground");
			// An empty background name leaves the current background unchanged; the music block
			// below follows the same rule.
			if (backname != string.Empty)	((BackgroundManager)GlSingleton.I().Get("BackgroundManager")).ShowBG(backname);
		}
		if (GlSingleton.I().Cont("LoadedMusic")) {
			string musicname = GlSingleton.I().GetString("LoadedMusic");
			if (musicname != string.Empty) ((BackgroundMusicPlayer)GlSingleton.I().Get("BackgroundMusicPlayer")).Go(musicname);
		}
		Msg.Call("ForcedHide");
		if (rollPage) {
			// The second play is polled until it ends; then the page is hidden and FlipPageEnable
			// is cleared, so the next StartLevel waits for a new flip.
			rollPage.animation["roll"].speed = 1.5f;	//speed adjust
			rollPage.animation.Play();
			while (rollPage.animation.isPlaying) yield return new WaitForSeconds(0.03f);
			mngRenderer.renderer.enabled = false;
			GlSingleton.I().ReReg("FlipPageEnable", false);
		}
		// Reached even when no "RollPage" is registered, so a flip without a page still releases
		// the next request.
		GlSingleton.I().ReReg("FlipPageProcess", false);
	}

    /// <summary>
    /// Raises the loading flags before waiting, so other code sees a load in progress at once.
    /// Story mode takes the player's last level, while other modes read "SelectedLevel".
    /// </summary>
    public IEnumerator LevelFromScenario(string gametype) {
		GlSingleton.I().ReReg("LevelOnLoad", true);
		Msg.Call("GameModeOff");
		GlSingleton.I().ReReg("IceOnLoad",true);
        GlSingleton.I().ReReg("BackOnLoad",true);
		// Polls every 0.03 s until the Scenario table has been registered.
		while (!GlSingleton.I().Cont("Scenario"))
			yield return new WaitForSeconds(0.03f);
		int levelnum;
		
		if (gametype == "Story") levelnum = GlSingleton.I().Player().GetLastLevel(gametype);
		else levelnum = GlSingleton.I().GetInt("SelectedLevel");
		GlSingleton.I().ReReg("LevelNumber", levelnum);
		GlSingleton.I().ReReg("GameType", gametype);
		// Write Load string from Scenario
		var hscenario = (System.Collections.Hashtable)GlSingleton.I().GetHashtable("Scenario")[gametype];
		string levelstr = System.Convert.ToString(levelnum);	// May not return 01,02,... format
		string levelfile = (string)hscenario[levelstr];
		// Started as its own coroutine, so this one finishes without waiting for the load.
		StartCoroutine(StartLevel(levelfile));
	}

   /// <summary>
   /// Resets the level score and copies the player's total into two keys built from the game type;
   /// type "Story" gives "TotalScoreStory" and "BackTotalScoreStory". The stored charge count goes
   /// to "BackCoinCountStory" the same way.
   /// </summary>
   public void InitScoreAndCharge()
    {
		string gt = GlSingleton.I().GetString("GameType");
		GlSingleton.I().Player().SetLevelScore(gt,0);
		int total = GlSingleton.I().Player().GetTotalScore(gt);
		GlSingleton.I().ReReg("TotalScore" + gt, total);
		GlSingleton.I().ReReg("BackTotalScore" + gt, total);
        GlSingleton.I().ReReg("MaxExplodeWeight",1);
		Msg.Call("AddScore",0);
        float chargecount = ChargeDevice.GetChargeCount(ChargeDevice.GetCoinEnergyID(gt));
        GlSingleton.I().ReReg("BackCoinCount"+gt,chargecount);
    }

	/// <summary>
	/// Does the same as LevelFromScenario, except that the level number is passed in rather than
	/// read from the player or the registry.
	/// </summary>
	public IEnumerator LevelFromEditor(string gametype, int levelnum) {
		GlSingleton.I().ReReg("LevelOnLoad", true);
		Msg.Call("GameModeOff");
		GlSingleton.I().ReReg("IceOnLoad",true);
        GlSingleton.I().ReReg("BackOnLoad",true);
		while (!GlSingleton.I().Cont("Scenario"))
			yield return new WaitForSeconds(0.03f);
		GlSingleton.I().ReReg("LevelNumber", levelnum);
		GlSingleton.I().ReReg("GameType", gametype);
		// Write Load string from Scenario
		var hscenario = (System.Collections.Hashtable)GlSingleton.I().GetHashtable("Scenario")[gametype];
		string levelstr = System.Convert.ToString(levelnum);	// May not return 01,02,... format
		string levelfile = (string)hscenario[levelstr];
		StartCoroutine(StartLevel(levelfile));
	}

	public IEnumerator StartLevel(string scenario_string)
	{
		
		if (scenario_string != null) {
			string[] spl = null;
			// "/"[0] is the char '/'. The string must contain a slash, and its first segment must
			// be one of the four kinds below, since currentGP indexes listPath.
			spl = scenario_string.Split("/"[0]);
			int currentGP = -1;
			InitScoreAndCharge();
			switch (spl[0]) {
			case "Match3":
				currentGP = 0;
				break;
			case "Puzzle":
				currentGP = 1;
				break;
			case "HiddenObject":
				currentGP = 2;
				break;
			case "TenHidden":
				currentGP = 3;
				break;
			}
			
			GlSingleton.I().ReReg("CurrentGamePlay", currentGP);
			GlSingleton.I().ReReg("LevelFileName", spl[1]);
			
			
			// The player index is zero-based but the folder is one-based: idxPlayer 0 with
			// "Puzzle/lv5" gives _path/1/lv5.plist. The source is pathApp +
			// "/Load/Puzzle/lv5.plist".
			string saveFilePath = PlayerProp._path
				+"/"+(PlayerProp.idxPlayer+1).ToString()
				+"/"+spl[1]+".plist";
			
			string loadpath = LevelUtils.pathApp
					+ LevelUtils.listPath[currentGP]
					+ spl[1] +".plist";
			
			int lastLev = GlSingleton.I().Player().GetLastLevelComplited(GlSingleton.I().GetString("GameType"));
			int currLev = GlSingleton.I().GetInt("LevelNumber");
			
			// The packaged level is copied into the player's folder first, and LoadLevel below
			// reads the copy.
			yield return StartCoroutine(CopyFile(loadpath, saveFilePath));
			
			GlSingleton.I().ReReg("LoadPostLevel", false);
			
			// Polls until GetGA() returns an object that tests true.
			while(!GlSingleton.I().GetGA())
				yield return new WaitForSeconds(0.03f);
			
			while(!GlSingleton.I().Cont("FlipPageEnable")) yield return new WaitForSeconds(0.03f);
			while(!GlSingleton.I().GetBoolean("FlipPageEnable")) yield return new WaitForSeconds(0.03f);
			// Exactly one of the four components is activated with true and the other three with
			// false; the Match3 case also sends Match3InitDigit and ReadyGo, while the others hide
			// the Match3 console.
			switch(currentGP){
			case 0://Match3.
				Msg.Call("Match3InitDigit");
				Msg.Call("ReadyGo");
				
				GlSingleton.I().GetGA().StartCoroutine(GlSingleton.I().GetGA().Active(true));
				GlSingleton.I().GetPA().StartCoroutine(GlSingleton.I().GetPA().Active(false));
				GlSingleton.I().GetHO().StartCoroutine(GlSingleton.I().GetHO().Active(false));
				GlSingleton.I().GetTen().StartCoroutine(GlSingleton.I().GetTen().Active(false));
				break;
			case 1:
				Msg.Call("HideMatch3Console");
				GlSingleton.I().GetGA().StartCoroutine(GlSingleton.I().GetGA().Active(false));
				GlSingleton.I().GetPA().StartCoroutine(GlSingleton.I().GetPA().Active(true));
				GlSingleton.I().GetHO().StartCoroutine(GlSingleton.I().GetHO().Active(false));
				GlSingleton.I().GetTen().StartCoroutine(GlSingleton.I().GetTen().Active(false));
				break;
			case 2:
				Msg.Call("HideMatch3Console");
				GlSingleton.I().GetGA().StartCoroutine(GlSingleton.I().GetGA().Active(false));
				GlSingleton.I().GetPA().StartCoroutine(GlSingleton.I().GetPA().Active(false));
				GlSingleton.I().GetHO().StartCoroutine(GlSingleton.I().GetHO().Active(true));
				GlSingleton.I().GetTen().StartCoroutine(GlSingleton.I().GetTen().Active(false));
				break;
			case 3://TenHidden.
				Msg.Call("HideMatch3Console");
				GlSingleton.I().GetGA().StartCoroutine(GlSingleton.I().GetGA().Active(false));
				GlSingleton.I().GetPA().StartCoroutine(GlSingleton.I().GetPA().Active(false));
				GlSingleton.I().GetHO().StartCoroutine(GlSingleton.I().GetHO().Active(false));
				GlSingleton.I().GetTen().StartCoroutine(GlSingleton.I().GetTen().Active(true));
				break;	
			}
			
			yield return StartCoroutine(LoadLevel(saveFilePath, currentGP));
			
			// If the Menu object carries an EditMenu, it receives the loaded file name, gameplay
			// index, background and music.
			GameObject mm = (GameObject)GlSingleton.I().GetGO("Menu");
			EditMenu editm = (EditMenu)mm.GetComponent("EditMenu");
			
			if (editm) {
				if (GlSingleton.I().Cont("LevelFileName"))	editm.filename = GlSingleton.I().GetString("LevelFileName");
				if (GlSingleton.I().Cont("CurrentGamePlay"))editm.currentGP = GlSingleton.I().GetInt("CurrentGamePlay");
				if (GlSingleton.I().Cont("BackgroundManager"))	editm.filenameBack = ((BackgroundManager)GlSingleton.I().Get("BackgroundManager")).GetActive();
				if (GlSingleton.I().Cont("BackgroundMusicPlayer")) editm.filenameMusic = ((BackgroundMusicPlayer)GlSingleton.I().Get("BackgroundMusicPlayer")).musName;
			}
			// Completion flags start false, but BlocksComplete starts true when the level
			// registers BlocksRequired as false.
			GlSingleton.I().ReReg("PiecesComplete", false);
			GlSingleton.I().ReReg("BlocksComplete", false);
			GlSingleton.I().ReReg("GoalComplete", false);
			
			if (GlSingleton.I().Cont("BlocksRequired") && !GlSingleton.I().GetBoolean("BlocksRequired"))
				GlSingleton.I().ReReg("BlocksComplete", true);
			
			// The level is recorded as last completed as soon as it has loaded.
			GlSingleton.I().Player().SetLastLevelComplited(GlSingleton.I().GetString("GameType"), GlSingleton.I().GetInt("LevelNumber"));
			Msg.Call("EndLevelReset");
		} else {
			// A null scenario still clears BackOnLoad, so DoFlipPage's wait can end.
			GlSingleton.I().ReReg("BackOnLoad", false);
			Debug.LogError("Scenario string not found");
		}
	}

	/* Loading plist file with path string */
	public IEnumerator LoadLevel(string filename, int currentGP)
	{
		// An empty name only clears BackOnLoad, which releases DoFlipPage.
		if (filename != string.Empty) {
			Hashtable outhash = new Hashtable();
			// FILE OPERATIONS START
			yield return StartCoroutine(LoadPlist(filename, outhash));
			// FILE OPERATIONS END
			if (!outhash.Contains("LevelPlayTime")) Msg.Call("TimeSet", 0f);
			// For Match3 the timer is set to 0 through the registered ConfigMatch3 and the empty
			// console is shown.
			if (currentGP == 0){
				((ConfigMatch3)GlSingleton.I().Get("ConfigMatch3")).SendMessage("SetTime", 0.0f);
				Msg.Call("ShowEmptyMatch3Console");
			}
			
			string loadbackname = (string)outhash["Background"];
			GlSingleton.I().ReReg("LoadedBackground", loadbackname);
			string loadmusname = (string)outhash["Music"];
			GlSingleton.I().ReReg("LoadedMusic", loadmusname);
			// Clearing BackOnLoad lets DoFlipPage apply the background and music registered just
			// above.
			GlSingleton.I().ReReg("BackOnLoad", false);
			
			// The previous MagicTable is cleared and removed first, so a level without one does
			// not inherit the last level's table.
			if (GlSingleton.I().Cont("MagicTable")) {
				GlSingleton.I().ClearHash(GlSingleton.I().GetHashtable("MagicTable"));
				GlSingleton.I().Del("MagicTable");
			}
			
			if (outhash.Contains("MagicTable")) {
				// The clone is a separate Hashtable object from outhash, which is passed to
				// ClearHash below.
				var magictable = (Hashtable)((Hashtable)outhash["MagicTable"]).Clone();
				GlSingleton.I().Reg("MagicTable", magictable); 
			}
			
			switch (currentGP)
			{
			case 0: 	//Match3 Game!
				// Only the Match3 update is awaited as a coroutine; the other three components
				// update synchronously.
				yield return GlSingleton.I().GetGA().StartCoroutine(GlSingleton.I().GetGA().UpdateFromLoad(outhash));
				break;
			case 1:
				GlSingleton.I().GetPA().UpdateFromLoad(outhash);
				break;
			case 2:
				GlSingleton.I().GetHO().UpdateFromLoad(outhash);
				break;
			case 3:
				GlSingleton.I().GetTen().UpdateFromLoad(outhash);
				break;
			}

			if (Stat.isLog) Debug.Log("Loaded level "+filename);
			GlSingleton.I().ClearHash(outhash);
			
			// Match3 loads also wait for "IceOnLoad", which both level request methods set true,
			// to become false.
			if (currentGP == 0){
			    while(GlSingleton.I().GetBoolean("IceOnLoad"))	yield return new WaitForSeconds(0.03f);
            }
            
            GlSingleton.I().ReReg("LevelOnLoad", false);
			// GameModeOn is skipped when CheatMode is 2, but TimeStart is always sent.
			if (GlSingleton.I().GetInt("CheatMode") != 2)
				Msg.Call("GameModeOn");
			Msg.Call("TimeStart");
			
		} else {
			GlSingleton.I().ReReg("BackOnLoad", false);
		}
	}
	
	/* Saving plist file with path string */
	public IEnumerator SaveLevel(string filename, int currentGP)
	{
		// Builds the save table from the component selected by index 0, 1 or 2, then adds
		// background, music and a cloned MagicTable before writing on a thread.
		if (filename != string.Empty) {
			Hashtable outhash = new Hashtable();
			
			if (currentGP == 0) outhash = GlSingleton.I().GetGA().GetForSave();
			else if (currentGP == 1) outhash = GlSingleton.I().GetPA().GetForSave();
			else if (currentGP == 2) outhash = GlSingleton.I().GetHO().GetForSave();
			
			
			outhash["Background"] = (GlSingleton.I().Get("BackgroundManager") as BackgroundManager).GetActive();
			BackgroundMusicPlayer mus = (BackgroundMusicPlayer)GlSingleton.I().Get("BackgroundMusicPlayer");
			outhash["Music"] = mus.musName;
			
			if (GlSingleton.I().Cont("MagicTable"))
			{
				var magictable = (Hashtable)(((Hashtable)GlSingleton.I().GetHashtable("MagicTable")).Clone());
				outhash["MagicTable"] = magictable;
			}
			
			// FILE OPERATIONS START
			yield return StartCoroutine(SavePlist(filename, outhash));
			// FILE OPERATIONS END
			
			GlSingleton.I().ClearHash(outhash);
			
			if (Stat.isLog) Debug.Log("Save file "+filename);
		}
	}
    
    /* Saving Configuration file */
    public IEnumerator SaveCfg()
    {
        // Writes the registry config to PlayerPropPath/Config.plist through a PlistThread, and
        // waits for it like the level saves.
        if (Stat.isLog) Debug.Log("Save config: "+GlSingleton.I().GetString("PlayerPropPath")+"/Config.plist");
        yield return StartCoroutine(SavePlist(GlSingleton.I().GetString("PlayerPropPath")
                                    +"/Config.plist", 
                                    GlSingleton.I().GetConfig() ));
    }

	
	/* Saving plist Immediate file with path string for exiting application */
	public void SaveLevelImmediate(string filename, int currentGP)
	{
		// Produces the same table as SaveLevel but writes it synchronously, with no frame waits;
		// the MagicTable goes in uncloned.
		if (filename != string.Empty) {
			Hashtable outhash = new Hashtable();
			
			if (currentGP == 0) outhash = GlSingleton.I().GetGA().GetForSave();
			else if (currentGP == 1) outhash = GlSingleton.I().GetPA().GetForSave();
			else if (currentGP == 2) outhash = GlSingleton.I().GetHO().GetForSave();
			
			
			outhash["Background"] = (GlSingleton.I().Get("BackgroundManager") as BackgroundManager).GetActive();
			BackgroundMusicPlayer mus = (BackgroundMusicPlayer)GlSingleton.I().Get("BackgroundMusicPlayer");
			outhash["Music"] = mus.musName;
			
			if (GlSingleton.I().Cont("MagicTable")) outhash["MagicTable"] = (Hashtable)GlSingleton.I().GetHashtable("MagicTable");
			
			// FILE OPERATIONS START
			SavePlistImmediate(filename, outhash);
						
			// FILE OPERATIONS END
			GlSingleton.I().ClearHash(outhash);
			if (Stat.isLog) Debug.Log("Save file "+filename);
		}
	}

     /* Saving Configuration file */
    public void SaveCfgImmediate()
    {
        string CFGFile = GlSingleton.I().GetString("PlayerPropPath")+"/Config.plist";
        if (Stat.isLog) Debug.Log("Save config: "+CFGFile);
        
        // The config is cloned before writing, and only the clone is passed to ClearHash.
        var savHash = (Hashtable)GlSingleton.I().GetConfig().Clone();
        SavePlistImmediate(CFGFile, savHash);
        
        GlSingleton.I().ClearHash(savHash);
    }

	/* Scenario Path */
	public static string pathApp = FileUtils.GetAppPath();
	/// <summary>
	/// Positions match the currentGP values: 0 Match3, 1 Puzzle, 2 HiddenObject, 3 TenHidden.
	/// </summary>
	public static string[] listPath = {"/Load/Match3/",
									   "/Load/Puzzle/",
									   "/Load/HiddenObject/",
									   "/Load/TenHidden/"	};

	
	/* Plist Processing */
	private static Hashtable threadHash = new Hashtable();

	/// <summary>
	/// Polls every 0.01 s until the thread reports not alive, or is null; a non-empty error is
	/// logged on each poll, so the same message can appear several times.
	/// </summary>
	public IEnumerator WaitAlive(PlistThread thr)
	{
		bool alive = true;
		while (alive)
		{
			if (thr!=null) {
				alive = thr.GetAlive();
				if ((thr.myfp!= null)&&(thr.myfp.err!=string.Empty))
					Debug.LogError(thr.myfp.err);
			} else alive = false;
			yield return new WaitForSeconds(0.01f);	
		}
	}

	/// <summary>
	/// The thread fills _outhash; while it runs it stays in threadHash, so IsWork reports true. The
	/// error is checked once more after the wait.
	/// </summary>
	public IEnumerator LoadPlist (string _filename, Hashtable _outhash)
	{
		FileParam fp = new FileParam(_filename, _outhash);
		
		PlistThread plThr = new PlistThread(fp, "load");
		// Hashtable.Add throws on a duplicate key; each call builds a new PlistThread, so keys
		// stay distinct.
		LevelUtils.threadHash.Add(plThr, "load");
		yield return null;
		yield return StartCoroutine( WaitAlive(plThr) );
		LevelUtils.threadHash.Remove(plThr);
		
		if (fp.err!=string.Empty) Debug.LogError(fp.err);
	}
	
	/// <summary>
	/// Mirrors LoadPlist with the "save" mode, writing _outhash to _filename.
	/// </summary>
	public IEnumerator SavePlist (string _filename, Hashtable _outhash)
	{
		FileParam fp = new FileParam(_filename, _outhash);
		
		PlistThread plThr = new PlistThread(fp, "save");
		LevelUtils.threadHash.Add(plThr, "save");
		yield return null;
		yield return StartCoroutine( WaitAlive(plThr) );
		LevelUtils.threadHash.Remove(plThr);
		if (fp.err!=string.Empty) Debug.LogError(fp.err);
	}
	
	/// <summary>
	/// Writes on the calling thread; an empty returned string means success.
	/// </summary>
	public void SavePlistImmediate (string _filename, Hashtable _outhash)
	{
		string erm = PListSerializer.SavePlistToFile(_filename, _outhash);
		if (erm != string.Empty)
			Debug.LogError(erm);
	}
	
	/* File copying */
	public IEnumerator CopyFile(string _sourcefile, string _destfile)
	{
		// This FileParam takes a destination path instead of a table.
		FileParam fp = new FileParam(_sourcefile, _destfile);
		PlistThread plThr = new PlistThread(fp, "copy");
		LevelUtils.threadHash.Add(plThr, "copy");
		yield return null;
		yield return StartCoroutine( WaitAlive(plThr) );
		LevelUtils.threadHash.Remove(plThr);
		if (fp.err!=string.Empty) Debug.LogError(fp.err);
	}

	/// <summary>
	/// Returns true while any load, save or copy thread is still registered.
	/// </summary>
	public static bool IsWork()
	{
		if (LevelUtils.threadHash.Count==0) return false;
		else return true;
	}
	
	/// <summary>
	/// On quit, each registered thread that is still alive is aborted, with its error logged before
	/// and after the abort; the table is then passed to ClearHash.
	/// </summary>
	public void OnApplicationQuit()
	{
		bool alive = false;		
		foreach (PlistThread thr in threadHash.Keys)
		{
			if (thr!=null) {
				alive = thr.GetAlive();
				if ((thr.myfp!= null)&&(thr.myfp.err!=string.Empty))
					Debug.LogError(thr.myfp.err);
				if (alive) {
					thr.DoAbort();
					if ((thr.myfp!= null)&&(thr.myfp.err!=string.Empty))
					Debug.LogError(thr.myfp.err);
				}
			}
		}
		
		GlSingleton.I().ClearHash(threadHash);
	}
}
