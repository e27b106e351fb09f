/*
 * Builds and runs a tile-swap picture puzzle: pieces are cut from a texture into a grid, the
 * player swaps pairs, and the level ends when every position holds its own index. hashPuzzle maps
 * an integer key to a Puzzle component and is filled by SetSize for a fresh board or by
 * UpdateFromLoad for a saved one. hashPos maps a position index to the piece index stored there,
 * and IsDone and GetForSave read it. After a board is built or changed, meshMergerUpd.Do is called
 * to rebuild the merged mesh. Results go out through Msg events such as AddScore, EndLevelOther,
 * ShowRelax and ShowTips.
 */
using System;
using System.Collections;

using UnityEngine;

[Serializable()]
public class PuzzleArea : MonoBehaviour {
	public GameObject anch = GlSingleton.I ().GetGO ("PuzzleAnchor");
	public GameObject grid = GlSingleton.I ().GetGO ("PuzzleGrid");
	public MeshMergerUpdater meshMergerUpd;
	
	public int actCell = -1;				
	public Vector2 sz = new Vector2 (4, 6);			
	public int num = (int)(4 * 6);			
	public Vector2 areaMask = new Vector2 (4, 8);
	/// <summary>
	/// Only mask[0] is read; it becomes the z component of the mask vector passed to every Sprite.
	/// </summary>
	public int[] mask = new int[] {31, 20, 21, 22, 24, 25, 26, 28, 29, 30, 27};
	public Vector3 scale = new Vector3 (0.7f, 0.7f, 0.1f);	
	public bool actived;
	public int persnum = 0;
	public int numintex = 0;
	public int counter;
	public int step;
	public float timer = 0;
	public float timeBegin;				
	
	public Hashtable hashPuzzle = new Hashtable ();	
	public Hashtable hashPos = new Hashtable ();
	
	public Texture2D tex;
	public Material mat = Resources.Load ("Puzzle/Source/PuzzleMat") as Material;
	
	public SoundElement sndClick;
	public SoundElement sndFly;
	public SoundElement sndOnPlace;
	public GameObject star = Resources.Load ("Effect/MagicAppear15_prefab") as GameObject;
	private GameObject goConsole;
	private GameObject goMenu;
	private GameObject goHelp;
	private GameObject goHint;									
	private GameObject goHintBorder;
	private GameObject goCoin;
	public ConsoleCoin coinManager;
	
	
	private int i;	
	
	private GameObject goDone;
	private GameObject bDone;
	private Button_DoneResult bDoneRes;
	private GameObject textScore;
	private GameObject goLevelNum;
	/// <summary>
	/// Maps a level number to the value sent with ShowTips when that level is activated, so level
	/// 15 sends 19; levels without a key get no tip.
	/// </summary>
	private Hashtable tipsmsg = new Hashtable {
		{15, 19}, 
		{27, 27},	
		{41, 36},	
		{57, 46},	
		{73, 56},	
		{89, 66},	
		{105, 75},	
		{121, 84},	
		{137, 93},	
		{153, 102},
		{169, 111}
		}; 
	
	/// <summary>
	/// InitMerger must run before SetMainTexture, because SetMainTexture calls meshMergerUpd.Init.
	/// The board is built as 4x6 and then hidden by Active(false).
	/// </summary>
	public void Start () {	
		InitMerger ();
		SetMainTexture (0);
		
		StartCoroutine (SetSize (new Vector2 (4, 6)));
		
		goConsole = GameObject.Find ("M_Cons_Puzzle");
		textScore = GameObject.Find ("M_Cons_Puzzle/TextScore");		
		goMenu = GameObject.Find ("M_Cons_Puzzle/Button_Menu");
		MenuElement.SetButton (goMenu, "Button_Abort");
		goHelp = GameObject.Find ("M_Cons_Puzzle/Button_Quest");
		MenuElement.SetButton (goHelp, "Button_Help");
		GameObject goFoo = GameObject.Find ("M_Cons_Puzzle/Text_Coins");
		goLevelNum = GlSingleton.I().CreateLevelNum(goConsole, goFoo);
		goHint = GameObject.Find ("M_Cons_Puzzle/Button_Hint");
		MenuElement.SetButton (goHint, "Button_Hint");
		goHintBorder = GameObject.Find ("M_Cons_Puzzle/Border_Hint");
		goHintBorder.AddComponent (typeof(MeshCollider));
		goCoin = GameObject.Find ("M_Cons_Puzzle/Coin");
		goCoin.AddComponent (typeof(Button_CoinMouseOver)); 
		coinManager = goCoin.AddComponent (typeof(ConsoleCoin)) as ConsoleCoin;
		SwingMD mscript = goHint.GetComponent ("SwingMD") as SwingMD;
		if (mscript) mscript.StartCoroutine (mscript.Destruct ());
		mscript = goHint.AddComponent ("SwingMD") as SwingMD;
		mscript.energyID = ChargeDevice.GetCoinEnergyID ("Story");
		ChargeDevice dCharge = (goCoin.GetComponent ("ChargeDevice") as ChargeDevice);
		if (dCharge) dCharge.Destruct ();	
		dCharge = (goCoin.AddComponent ("ChargeDevice") as ChargeDevice);
		dCharge.StartCoroutine(dCharge.SetCoinVisualCharge ("Story"));
		StartCoroutine (Active (false));
		
		
	}
	
	public void OnEnable () {
		Msg.AddListener ("AddScore", new MsgDelegate1 (AddScore));
		Msg.AddListener ("ReInitPuzzle", new MsgDelegate (ReInitPuzzle));
	}	
	
	public void OnDisable () {
		Msg.RemoveListener ("AddScore", new MsgDelegate1 (AddScore));
		Msg.RemoveListener ("ReInitPuzzle", new MsgDelegate (ReInitPuzzle));
	}
	/// <summary>
	/// The passed value is ignored; the label always shows the stored total for the current game
	/// type.
	/// </summary>
	public void AddScore (object val){
		int score = GlSingleton.I().GetInt("TotalScore"+GlSingleton.I().GetString("GameType"));	
		GlSingleton.I().SetText(textScore, Convert.ToString(score));
	}	
	
	public void ReInitPuzzle () {		
		StartCoroutine (SetSize (sz));			
	}
	
	/// <summary>
	/// Sends one AddScore per full 10 points, 0.1 s apart, using integer division: 30 gives 3
	/// messages and 25 gives 2.
	/// </summary>
	public IEnumerator ScoreCounter (int cnt) {		
		int sc = cnt / 10;
		for (int i = 0; i < sc; i ++) {
			yield return new WaitForSeconds (0.1f);
			Msg.Call ("AddScore", 10);
		}
		
		yield return null;
	}

	/// <summary>
	/// Values 0 to 5 select PuzzleTex1 with that index, and higher values select PuzzleTex2 shifted
	/// down by 6, so 8 gives PuzzleTex2 with numintex 2.
	/// </summary>
	public void SetMainTexture (int n) {		
		persnum = n;
		if (n < 6) {
			tex = GlSingleton.I().Get("PuzzleTex1") as Texture2D;
			numintex = n;
		} else {
			tex = GlSingleton.I().Get("PuzzleTex2") as Texture2D;
			numintex = n - 6;
		}
		mat.mainTexture = tex;		
		meshMergerUpd.Init (mat);
	}
	
	public void InitMerger () {
		meshMergerUpd = grid.AddComponent ("MeshMergerUpdater") as MeshMergerUpdater;
	}
	
	/// <summary>
	/// hashPos is copied under the string keys "0" to Count-1, so the copy assumes its keys run
	/// from 0 without gaps.
	/// </summary>
	public Hashtable GetForSave () {
		Hashtable hash = new Hashtable ();
		hash.Add ("size.x", sz.x);
		hash.Add ("size.y", sz.y);
		hash.Add ("step", step);
		hash.Add ("time", timer);
		hash.Add ("cardnum", persnum);
		Hashtable hashP = new Hashtable ();
		for (int i = 0; i < hashPos.Count; i ++) {
			hashP.Add (i.ToString (), hashPos [i]);
		}
		hash.Add ("hashPos", hashP);
		return hash;	
	}
	
	public void UpdateFromLoad (Hashtable hash) {
		int p, n;
		object t;
		Hashtable hashP = new Hashtable ();
		foreach (string key in hash.Keys) {
			switch (key) {
				case "size.x": sz.x = Convert.ToSingle (hash [key]); break;
				case "size.y": sz.y = Convert.ToSingle (hash [key]); break;
				case "step": this.step = Convert.ToInt32 (hash [key]); break;
				case "time": t = hash [key]; break;
				case "cardnum": n = Convert.ToInt32 (hash [key]); SetMainTexture (n); break;
			}
		} 
		// The piece scale is 4 divided by the column count, so 4 columns give 1 and 8 give 0.5; it
		// is recomputed here because the size keys may arrive in any order.
		num = (int)(sz.x * sz.y);
		float s = 4 / sz.x;
		scale = new Vector3 (s, s, 0.1f);
		Vector3 maskP = new Vector3 (areaMask.x, areaMask.y, mask[0]);
		hashP = hash ["hashPos"] as Hashtable;
		Free ();		
		// Each saved entry is a position key and a piece index value. The piece is keyed by its
		// index k in hashPuzzle and placed at position p through Init.
		foreach (object key in hashP.Keys) {
			p = Convert.ToInt16 (key);
			int k = Convert.ToInt16 (hashP [key]);
			Vector3 spriteP = new Vector3 (sz.x, sz.y, k);
			Sprite spPuzzle = new Sprite ("Pzl" + sz.x + "x" + sz.y + "-" + k, scale, mat, new Vector3 (3, 2, numintex), spriteP, maskP, true, false);			
			Puzzle pz = spPuzzle.AddComponent ("Puzzle") as Puzzle;
			pz.Init (spPuzzle, p, k);			
			hashPuzzle.Add (k, pz);			
		}			
		meshMergerUpd.Do ();
		// Any existing SwingMD and ChargeDevice on the hint objects are removed before fresh ones
		// are added and configured, so repeated loads do not stack components.
		SwingMD mscript = goHint.GetComponent ("SwingMD") as SwingMD;
		if (mscript) mscript.StartCoroutine (mscript.Destruct ());
		mscript = goHint.AddComponent ("SwingMD") as SwingMD;
		mscript.energyID = 100;
		ChargeDevice dCharge = (goHintBorder.GetComponent ("ChargeDevice") as ChargeDevice);
		if (dCharge) dCharge.Destruct ();	
		dCharge = (goHintBorder.AddComponent ("ChargeDevice") as ChargeDevice);
		dCharge.energyID = 100;
		dCharge.maxCount = 30;
		dCharge.minOffs = 0.29f;
		dCharge.maxOffs = - 0.15f;
		dCharge.lineOffs = 0.015f;
		dCharge.timeCharge = true;
		dCharge.noSound = true;	
		Msg.Call ("SetMaxCharge", 100);	
	}
	
	/// <summary>
	/// Rebuilds a solved-order board of x times y pieces, so 4x6 gives 24 pieces keyed 0 to 23 at
	/// scale 1. The step counter is reset and counter starts at the piece count.
	/// </summary>
	public IEnumerator SetSize (Vector2 s) {
		sz = s;
		num = (int)(sz.x * sz.y);
		counter = num;
		step = 0;
		float s1 = 4 / sz.x;
		scale = new Vector3 (s1, s1, 0.1f);
		Free ();
		// Waits one frame after Free, letting the destroyed objects leave before new ones with the
		// same names are made.
		yield return null;
		UnityEngine.Random.seed = Time.frameCount;
		Vector3 areaPseak = new Vector3 (areaMask.x, areaMask.y, mask[0]);
		for (int i = 0; i < num; i ++) {
			Vector3 spriteP = new Vector3 (sz.x, sz.y, i);
			Sprite spPuzzle = new Sprite ("Pzl" + sz.x + "x" + sz.y + "-" + i, scale, mat, new Vector3 (3, 2, numintex), spriteP, areaPseak, true, false);			
			Puzzle pz = spPuzzle.AddComponent ("Puzzle") as Puzzle;
			hashPuzzle.Add (i, pz);	
			pz.Init (spPuzzle, i);			
		}		
		meshMergerUpd.Do ();	
		yield return null;
	}
	
	/// <summary>
	/// Points are awarded even when a piece is swapped with itself, but step only counts real
	/// swaps. Both pieces recalculate their masks before the merged mesh is rebuilt and completion
	/// is checked.
	/// </summary>
	public IEnumerator Swap (int s, int d) {	
		StartCoroutine (ScoreCounter (30));		
		Puzzle sp = hashPuzzle [s] as Puzzle;
		Puzzle dp = hashPuzzle [d] as Puzzle;
		actCell = -1;	
		if (s != d) {
			Vector2 pos = sp.pos;
			sp.pos = dp.pos;
			dp.pos = pos;
			sp.StartCoroutine (sp.Fly (-1));
			dp.StartCoroutine (dp.Fly (1));			
			step ++;
		} 	
		sp.CalcMask ();
		dp.CalcMask ();
		meshMergerUpd.Do ();
		if (IsDone ()) {
			Msg.Call ("EndLevelOther");
			// The console fades out over 1 s, which the following wait matches, before ShowRelax
			// is sent.
			iTween.fadeTo (goConsole, iTween.Hash ("time", 1, "alpha", 0));
			yield return new WaitForSeconds (1);
			Msg.Call ("ShowRelax");
		} 	
		yield return null;
	}
	
	/// <summary>
	/// Starts the story event, hides the relax screen, and hides the board half a second later.
	/// </summary>
	public IEnumerator Done () {			
		Msg.Call ("PlayStoryEvent", true, true);
		Msg.Call ("HideRelax");				
		yield return new WaitForSeconds (0.5f);	
		StartCoroutine (Active (false));
		yield return null;
	}
	
	/// <summary>
	/// counter is left holding the number of positions that are empty or hold another piece's
	/// index; an empty hashPos gives 0 and returns true.
	/// </summary>
	public bool IsDone () {		
		counter = 0;
		for (int i = 0; i < hashPos.Count; i ++) {			
			if (hashPos [i] == null || Convert.ToInt32 (hashPos [i]) != i)
			counter ++;
		}
		if (counter == 0)
			return true;
		else		
			return false;
	}		
	
	/// <summary>
	/// Showing the board moves the anchor to x 2.55, and hiding it moves the anchor to x -20. The
	/// coin's ChargeDevice is rebuilt in both cases.
	/// </summary>
	public IEnumerator Active (bool enable) {		
		actived = enable;
		anch.SetActiveRecursively (actived);
		if (actived) {	
			if (GlSingleton.I().Cont("LevelNumber")) {
				string zz = Convert.ToString(GlSingleton.I().GetInt("LevelNumber"));			
				GlSingleton.I().SetText(goLevelNum, zz);
			}		
			
			timeBegin = Time.time;
			float d = 2.55f;				
			Vector3 p = anch.transform.localPosition;
			p.x = d;
			anch.transform.localPosition = p;		
		} else {
			int pos = -20;
			Vector3 p = anch.transform.localPosition;
			p.x = pos;
			anch.transform.localPosition = p;			   
		}
		if (goCoin.active) {
			ChargeDevice mCharge = goCoin.GetComponent ("ChargeDevice") as ChargeDevice;
			if (mCharge) mCharge.Destruct ();					
			mCharge = goCoin.AddComponent ("ChargeDevice") as ChargeDevice;		
			// Polls every 0.01 s while both conditions hold, then sets up the coin charge for the
			// stored game type.
			while ((!GlSingleton.I().Cont("GameType")) && (GlSingleton.I().GetString("GameType") == String.Empty)) {
				yield return new WaitForSeconds (0.01f);			
			} 
			mCharge.StartCoroutine(mCharge.SetCoinVisualCharge (GlSingleton.I().GetString("GameType")));	
		}
	
		// Looks up the current level in tipsmsg and sends the mapped tip one second after the
		// board appears.
		if (enable) {		
			int n = GlSingleton.I().GetInt("LevelNumber");
			if(tipsmsg.Contains(n)){
				yield return new WaitForSeconds (1);	
				Msg.Call("ShowTips", tipsmsg[n]);
			}
		}		
		yield return null;
	}
	
	/// <summary>
	/// Walks keys 0 to Count-1, so it expects contiguous integer keys. It destroys each piece's
	/// sprite and Puzzle before emptying both tables.
	/// </summary>
	public void Free () {
		for (int p = 0; p < hashPuzzle.Count; p ++) {
			Sprite s = (hashPuzzle [p] as Puzzle).sp;
			Puzzle pz = hashPuzzle [p] as Puzzle;
			if (s) Destroy (s);
			if (pz) Destroy (pz);			
		}		
		hashPos.Clear ();
		hashPuzzle.Clear ();	
	}
	
	/// <summary>
	/// Fixes at most one piece per call: the first piece, by key, whose Check fails is swapped with
	/// the key that PosToNum finds for that piece's num.
	/// </summary>
	public void ShowHint () {			
		Msg.Call("SetMinCharge", 100);	
		for (int i = 0; i < hashPuzzle.Count; i ++) {			
			if (!(hashPuzzle [i] as Puzzle).Check ()) {
				StartCoroutine (Swap (i, PosToNum ((hashPuzzle [i] as Puzzle).num)));
				break;
			}
		}
	}	
	
	/// <summary>
	/// A linear search over pieces by key; it returns 0 when no piece matches p, which is the same
	/// as a match on key 0.
	/// </summary>
	public int PosToNum (int p) {
		int i = 0;
		int n = 0;
		for (; i < hashPuzzle.Count; i ++) {
			if ((hashPuzzle [i] as Puzzle).PosToNum () == p) {
				n = i;			
				break;
			}
		}
		return n;
	}

	public void Main () {
	}
}
