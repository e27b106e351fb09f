/*
 * Builds and runs a layered puzzle grid. Start creates Borders, Blocks and Pieces layers plus
 * three palette panels, registers each in GlSingleton and in layersdict, then hides everything
 * through Active(false). CreateElement checks the other layers at the target cell before it draws
 * or deletes anything. CheckDrop and CheckSlide use the same layers' brake flags to find where a
 * piece can fall. GetForSave and UpdateFromLoad turn the layers and their collapse counters into a
 * Hashtable and back, while Msg events set gameMode and piecesClick, and piecesClick gates
 * StartExplosive.
 */
using UnityEngine;
using System;
using System.Collections;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class GameArea : MonoBehaviour {


	public bool actived=true;
	public bool gameMode=false;
	public bool piecesClick=false;
	public bool changed=false;
	public bool textLabel=false;

	/// <summary>
	/// Names whose weight matrices GetForSave writes and UpdateFromLoad restores; each must have
	/// been registered by Start through SetLayer, otherwise GetLayer returns null here.
	/// </summary>
	public string[] layerstype={"Borders","Pieces","Blocks"};
	/// <summary>
	/// Holds the same layers as layersdict, in the order SetLayer registered them.
	/// </summary>
	public Array layersArray=new Array();

	public LayerBlocks layerBlocksObject;
	public LayerBorders layerBordersObject;
	public LayerPieces layerPiecesObject;

	/// <summary>
	/// Field initializers run when the component is constructed, so GridStep, GameAreaWidth and
	/// GameAreaHeight must already be registered in GlSingleton by then.
	/// </summary>
	private float elSize=GlSingleton.I().GetFloat("GridStep");

	private Vector2 gamesize=new Vector2(GlSingleton.I().GetInt("GameAreaWidth"), GlSingleton.I().GetInt("GameAreaHeight"));
	/// <summary>
	/// Created only in Start, so GetLayer, and every method that goes through it, needs Start to
	/// have run first.
	/// </summary>
	private Hashtable layersdict;
	/// <summary>
	/// Each of these dictionaries is passed both to a main layer and to its panel in Start, so the
	/// two layers share one element dictionary.
	/// </summary>
	private Hashtable bordersdict=new Hashtable();
	private Hashtable piecesdict=new Hashtable();
	private Hashtable blocksdict=new Hashtable();
	
	private GameObject buttprefab;
	/// <summary>
	/// Set on the first DoBlockButterfly run and cleared only at the end of UpdateFromLoad, so the
	/// hint plays at most once per loaded level.
	/// </summary>
	private bool buttcomplete=false;
	
	/// <summary>
	/// Four offsets that form a 2x2 square: the anchor cell, the cell to its right, and the two
	/// cells one row below (y−1); CreateElement checks all four before it places a block whose
	/// eldetonate is 3.
	/// </summary>
	public Vector2[] artPosition = new Vector2[]{
		new Vector2(0, 0),
		new Vector2(1, 0),
		new Vector2(1,-1),
		new Vector2(0,-1)};
	
	/// <summary>
	/// Positions that CheckDrop is working on; an entry is added when a check starts and removed
	/// when it ends, so a nested call for the same position returns that position unchanged.
	/// </summary>
	public Hashtable checkDropPos=new Hashtable();

	/// <summary>
	/// Static, so all instances share one counter. Starting from 0, the 66th GetRandomWeight call
	/// raises it to 66, which exceeds randomPieceMax, so the counter resets and that call picks
	/// only from eldetonate 3 pieces.
	/// </summary>
	private static int randomPieceCount=0;
	private static int randomPieceMax=65;

	/// <summary>
	/// Each listener added here has a matching RemoveListener in OnDisable, so the component
	/// receives these messages only while it is enabled.
	/// </summary>
	public void OnEnable(){
		Msg.AddListener("GameModeOn", GameModeOn);
		Msg.AddListener("PiecesClickOn",PiecesClickOn);
		Msg.AddListener("GameModeOff", GameModeOff);
		Msg.AddListener("PiecesClickOff", PiecesClickOff);

		Msg.AddListener("BlockButterfly", BlockButterfly);
	}

	public void OnDisable(){
		Msg.RemoveListener("PiecesClickOff", PiecesClickOff);
		Msg.RemoveListener("GameModeOff", GameModeOff);
		Msg.RemoveListener("PiecesClickOn", PiecesClickOn);
		Msg.RemoveListener("GameModeOn", GameModeOn);

		Msg.RemoveListener("BlockButterfly", BlockButterfly);
	}

	/// <summary>
	/// Turning game mode on also enables piece clicks, and GameModeOff clears both flags; the
	/// PiecesClick handlers change only piecesClick.
	/// </summary>
	public void GameModeOn(){
		gameMode=true;
		piecesClick=true;
	}
	
	public void GameModeOff(){
		gameMode=false;
		piecesClick=false;
	}
	public void PiecesClickOn(){
		piecesClick=true;
		if(Stat.isLog) Debug.Log("PiecesClickOn");
	}
	public void PiecesClickOff(){
		piecesClick=false;
		if(Stat.isLog) Debug.Log("PiecesClickOff");
	}

	public void BlockButterfly(){
		StartCoroutine(DoBlockButterfly());
	}	

	/// <summary>
	/// Runs only while buttcomplete is false. After 0.2 s it visits the blocks one after another.
	/// For each block with a non-zero elcollapserequired, an eldetonate other than 3 and a sprite
	/// at local z 0, it spawns the prefab, plays "go" and a sound, then waits for that animation to
	/// end before moving to the next block.
	/// </summary>
	public IEnumerator DoBlockButterfly(){
		Element el;
		GameObject spr;
		GameObject instobj;
		float scalez;
		Vector3 vec;
		
		if(!buttcomplete){
			buttcomplete=true;
			yield return new WaitForSeconds(0.2f);
			
			foreach(Element blc in GetLayer("Blocks").elements.Values){
				
				if(blc.elcollapserequired!=0 && blc.eldetonate!=3){
					el=(Element)blc;
					spr=el.elsprite;
					if(spr && spr.transform.localPosition.z == 0.0f){
						instobj = (GameObject) Instantiate(buttprefab);
						instobj.transform.position = spr.transform.position;
						// The spawned object keeps the sprite's x and y, but its world z is moved
						// 3 units lower than the sprite's.
						scalez = instobj.transform.position.z - 3;
						vec = instobj.transform.position;
						vec.z = scalez;
						instobj.transform.position = vec;
						instobj.animation.Play("go");
	
						(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound( gameObject, "ButterflyHintSound");
						// Polls every 0.02 s. It stops early once the block sprite's local z
						// leaves 0, so the hint on that block is cut off and destroyed.
						while(instobj.animation.isPlaying){
							if(spr && spr.transform.localPosition.z != 0.0f) break;
							yield return new WaitForSeconds(0.02f);
						}
						Destroy(instobj);
					}
				}
			}
		}
	}


	/// <summary>
	/// Waits for the MenuArcadeM window transition to finish, then another 0.5 s, before it sends
	/// SetCastlesView.
	/// </summary>
	public IEnumerator ShowMenuArcadeM () {
		yield return StartCoroutine((GlSingleton.I().Get("MenuManager") as MenuManager).ShowWindow2("MenuArcadeM", "Flip"));
		
		yield return new WaitForSeconds(0.5f);
		if(Stat.isLog) Debug.Log("Do Castle Appearance");
		Msg.Call("SetCastlesView");
		
		yield return null;
	} 
	
	/// <summary>
	/// Leaves the current level. The "Arcade" game type switches background and music, selects the
	/// player's last level and shows one of two menus; any other game type gets PlayStoryEvent
	/// instead. Both paths then turn game mode off, hide particles and relax, and after one second
	/// deactivate the area.
	/// </summary>
	public IEnumerator Done() {
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound( gameObject, "ButtonClickSound");
		string gametype=GlSingleton.I().GetString("GameType");
		int areaid=GlSingleton.I().Player().GetLastLevel(gametype);

		if(gametype=="Arcade"){
			GlSingleton.I().ReReg("LoadedBackground", "Background_ArcadeM");
			GlSingleton.I().ReReg("LoadedMusic", "MenuMusic");
			
			Msg.Call("SelectArcadeLevel", areaid);
			Msg.Call("StopArtifact");
			
			if(Stat.isLog) Debug.Log("DoCastleEnabled is "+ GlSingleton.I().GetBoolean("DoCastleEnabled"));
			if(GlSingleton.I().GetBoolean("DoCastleEnabled")){
				// Started without yield, so Done goes on to GameModeOff while this menu is still
				// animating; the else branch waits for its window before going on.
				StartCoroutine(ShowMenuArcadeM());
			}else{
				yield return StartCoroutine((GlSingleton.I().Get("MenuManager") as MenuManager).ShowWindow2("MenuArcade", "Flip"));
			}
			
		}else{
			Msg.Call("PlayStoryEvent", true, false);
		}
		Msg.Call("GameModeOff");
		
		Msg.Call("ArtifactParticlesDisable");
		Msg.Call("HideRelax");
		
		yield return new WaitForSeconds(1);	
		
		StartCoroutine(Active(false));
 
	}	


	/// <summary>
	/// Coroutine that yields a frame between setup steps. The main layers are registered before the
	/// panels, because each CreatePanel call takes GetLayer of its main layer as the target. It
	/// ends by hiding everything.
	/// </summary>
	public IEnumerator Start() {
		GlSingleton gls = GlSingleton.I();
		// Active looks this anchor up later through GetGO, so it must be registered before any
		// Active call.
		gls.Reg("DictAnchor", GameObject.Find("DictAnchor"));
		
		buttprefab = (GameObject) Resources.Load("Element/Butterfly_prefab");
		layersdict = new Hashtable();
		
		//-------------Borders-------------//
		
		//Initial anchor
		GameObject instantiatedObject=(GameObject) gls.Reg("BordersAnchor", GameObject.Find("BordersAnchor"));

		//Initialize layer
		LayerBorders LayerBordersObject=new LayerBorders("Borders", gamesize, instantiatedObject, elSize, bordersdict,textLabel, 1);
		LayerBordersObject.InitLayer();
		yield return null;
		
		// Borders start filled with -1 and Blocks and Pieces with 0, the same values FillEmptyArea
		// uses.
		LayerBordersObject.FillArea(-1);

		// Reg returns the object it registered, so one expression registers the layer globally and
		// also adds it to layersdict.
		SetLayer("Borders",gls.Reg("Borders", LayerBordersObject) as LayerBody);
		layerBordersObject=LayerBordersObject;
		yield return null;
		//-------------Blocks-------------//
		instantiatedObject=(GameObject) gls.Reg("BlocksAnchor", GameObject.Find("BlocksAnchor"));
		LayerBlocks LayerBlocksObject=new LayerBlocks("Blocks", gamesize, instantiatedObject, elSize, blocksdict,textLabel, 4);
		LayerBlocksObject.InitLayer();
		yield return null;
		
		LayerBlocksObject.FillArea(0);
		SetLayer("Blocks",gls.Reg("Blocks", LayerBlocksObject) as LayerBody);
		layerBlocksObject=LayerBlocksObject;
		yield return null;
		//-------------Pieces-------------//
		instantiatedObject=(GameObject) gls.Reg("PiecesAnchor", GameObject.Find("PiecesAnchor"));
		LayerPieces LayerPiecesObject=new LayerPieces("Pieces", gamesize, instantiatedObject, elSize, piecesdict,textLabel,3);
		LayerPiecesObject.InitLayer();
		yield return null;
		
		LayerPiecesObject.FillArea(0);
		
		SetLayer("Pieces",gls.Reg("Pieces", LayerPiecesObject) as LayerBody);
		layerPiecesObject=LayerPiecesObject;
		yield return null;
		
		//-------------Borders panel-------------//
		instantiatedObject=(GameObject) gls.Reg("BordersPanelAnchor", GameObject.Find("BordersPanelAnchor"));
		// Panel layers are 2 columns by 23 rows and reuse the main layer's dictionary, so the
		// panel lists the same weights the main layer draws.
		LayerBorders LayerBordersObjectPanel=new LayerBorders("BordersPanel", new Vector2(2,23), instantiatedObject, elSize, bordersdict,textLabel, 1);
		SetLayer("BordersPanel",gls.Reg("BordersPanel", LayerBordersObjectPanel) as LayerBody);
		yield return null;
		
		CreatePanel(LayerBordersObjectPanel, GetLayer("Borders"));
		// The panel is filled while active and hidden right after.
		LayerBordersObjectPanel.Active(false);
		
		//-------------Pieces panel-------------//
		instantiatedObject=(GameObject) gls.Reg("PiecesPanelAnchor", GameObject.Find("PiecesPanelAnchor"));
		LayerPieces LayerPiecesObjectPanel=new LayerPieces("PiecesPanel", new Vector2(2,23), instantiatedObject, elSize, piecesdict,textLabel, 3);
		SetLayer("PiecesPanel",gls.Reg("PiecesPanel", LayerPiecesObjectPanel) as LayerBody);
		yield return null;
		
		CreatePanel(LayerPiecesObjectPanel, GetLayer("Pieces"));
		LayerPiecesObjectPanel.Active(false);
		
		//-------------Blocks panel-------------//
		instantiatedObject=(GameObject) gls.Reg("BlocksPanelAnchor", GameObject.Find("BlocksPanelAnchor"));
		// The blocks panel is 4 columns by 130 rows and uses half the grid step.
		LayerBlocks LayerBlocksObjectPanel=new LayerBlocks("BlocksPanel", new Vector2(4,130), instantiatedObject, elSize*0.5f, blocksdict,textLabel, 4);
		SetLayer("BlocksPanel",gls.Reg("BlocksPanel", LayerBlocksObjectPanel) as LayerBody);
		yield return null;
		
		CreatePanel(LayerBlocksObjectPanel, GetLayer("Blocks"));
		// Only the blocks panel anchor gets a PanelControl component.
		instantiatedObject.AddComponent("PanelControl");
		LayerBlocksObjectPanel.Active(false);
		
		//-------------Grid-------------//
		GameObject gridObject=(GameObject) gls.Reg("GridAnchor", GameObject.Find("GridAnchor"));
		gridObject.AddComponent("DrawGrid");
		gridObject.SetActiveRecursively(false);
		
		// Active(false) polls until ConfigMatch3 is registered before it hides the console and the
		// layers.
		StartCoroutine(Active(false));
	}

	/// <summary>
	/// Hashtable.Add throws ArgumentException on a duplicate key, so each layer name can be
	/// registered only once.
	/// </summary>
	private void SetLayer(string dictname, LayerBody ellayer){
		layersdict.Add(dictname, ellayer);
		layersArray.Add(ellayer);
		
	}

	/// <summary>
	/// Returns null for an unknown name; callers in this class cast and dereference the result
	/// directly.
	/// </summary>
	public LayerBody GetLayer(string dictname){
		if(layersdict.Contains(dictname))
			return (LayerBody) layersdict[dictname];
		else return null;
				
	}

	/// <summary>
	/// Resets every piece type's collapse count and both block counters. It then recounts
	/// elCollapseRequired as the number of block entries with a non-zero elcollapserequired; for
	/// example, blocks with 2, 0 and 1 give 2.
	/// </summary>
	public void ClearCounts(){
		Element el;
		foreach(int keypiece in GetLayer("Pieces").eldict.Keys){
			el=(Element) GetLayer("Pieces").GetDictElement(keypiece);
			el.elcollapsecount=0;
		}
		
		LayerBlocks bl=(GetLayer("Blocks") as LayerBlocks);
		bl.elCollapseCount=0;
		bl.elCollapseRequired=0;
        foreach(string key in bl.elements.Keys){
        		if(((Element) bl.elements[key]).elcollapserequired!=0)
			bl.elCollapseRequired++;
		}

	}

	/// <summary>
	/// Save format that UpdateFromLoad reads back key by key: the three weight matrices, three
	/// piece tables keyed by weight as a string, the block counters, BlocksRequired, LevelTime and
	/// LevelPlayTime.
	/// </summary>
	public Hashtable GetForSave(){

		Hashtable hashout=new Hashtable();
		foreach(string lname in layerstype){
			hashout.Add(lname, GetLayer(lname).GetWeightMatrix());
		}
		
		// PIECES ---------------------------------
		Hashtable elenables=new Hashtable();
		Hashtable elCollapseRequired=new Hashtable();
		Hashtable elCollapseCount=new Hashtable();
		Element el=null;
		foreach(int keypiece in GetLayer("Pieces").eldict.Keys){
			el=(Element) GetLayer("Pieces").GetDictElement(keypiece);
			
			// Concatenating with an empty string turns the int key into text, so weight 5 becomes
			// "5"; UpdateFromLoad converts it back with Convert.ToUInt16.
			elenables.Add(string.Empty+keypiece, el.elenable);
			elCollapseRequired.Add(string.Empty+keypiece, el.elcollapserequired);
			elCollapseCount.Add(string.Empty+keypiece, el.elcollapsecount);
		}
		
		hashout.Add("PiecesOn", elenables);
		hashout.Add("PiecesCollapseRequired", elCollapseRequired);
		hashout.Add("PiecesCollapse", elCollapseCount);

		// BLOCKS ---------------------------------
		LayerBlocks bl=(GetLayer("Blocks") as LayerBlocks);
		hashout.Add("BlocksCollapseRequired", bl.elCollapseRequired);
		hashout.Add("BlocksCollapse", bl.elCollapseCount);
		hashout.Add("BlocksRequired", GlSingleton.I().GetBoolean("BlocksRequired"));

		// LevelTime is registered as 0 if absent, so the GetInt below has a value to read.
		if(!GlSingleton.I().Cont("LevelTime"))
			GlSingleton.I().Reg("LevelTime",0);
			
		int levtime = GlSingleton.I().GetInt("LevelTime");
		hashout.Add("LevelTime", levtime);
		
		// Stored as a boxed float, and UpdateFromLoad unboxes it with (float), so both sides must
		// keep this type.
		float levelPlayTime=(float) (GlSingleton.I().Get("TimeManager") as TimeManager).GetTime();
		hashout.Add("LevelPlayTime", levelPlayTime);


		return hashout;
	}

	/// <summary>
	/// Turns gameMode off for the load and restores its earlier value at the end. It resets the
	/// area, then handles the keys in Hashtable enumeration order, which is unordered, yielding a
	/// frame after each. Layer keys only set weight matrices; the visible rebuild runs afterwards
	/// in a fixed order: Borders, Blocks, Pieces, then the block add slots, 0.5 s apart.
	/// </summary>
	public IEnumerator UpdateFromLoad(Hashtable layerHash){
		bool gamestate=gameMode;
		gameMode=false;
		
		Hashtable pieceshash = null;
		uint ispie=0;
		bool ison=false;
		bool check=false;
		
		FillEmptyArea();
		
		foreach(string key in layerHash.Keys){
			switch(key){
				case "PiecesOn":			
						if(Stat.isLog) Debug.Log("PiecesOn "+key);
						pieceshash=(Hashtable) layerHash[key];
						// collapseElements is emptied and refilled with only the weights that are
						// enabled in the saved data.
						GlSingleton.I().ClearHash((GetLayer("Pieces") as LayerPieces).collapseElements);
						//Set collapsse elements array for bonus
						foreach(object keypie in pieceshash.Keys){
							// Saved keys are strings such as "5"; ToUInt16 parses them and throws
							// OverflowException outside 0 to 65535.
							ispie=System.Convert.ToUInt16(keypie);
							ison=(bool)pieceshash[keypie];
							GetLayer("Pieces").GetDictElement((int)ispie).elenable=ison;
							// The panel entry is updated as well, so the rebuilt panel shows the
							// same enabled set as the main layer.
							GetLayer("PiecesPanel").GetDictElement((int)ispie).elenable=ison;
							
							if(ison){
								(GetLayer("Pieces") as LayerPieces).collapseElements.Add((int)ispie,1);
							}
						}
						// The panel is shown only while CreatePanel rebuilds it, then returned to
						// the active state it had before.
						check=GetLayer("PiecesPanel").GetActive();
						GetLayer("PiecesPanel").Active(true);
						CreatePanel(GetLayer("PiecesPanel"), GetLayer("Pieces"));
						GetLayer("PiecesPanel").Active(check);
					break;
				
				case "PiecesCollapseRequired":
						if(Stat.isLog) Debug.Log("PiecesCollapseRequired "+key);
						pieceshash=(Hashtable) layerHash[key];
						foreach(object keypie in pieceshash.Keys){
							ispie=System.Convert.ToUInt16(keypie);
							// The (int) unbox needs a boxed int, which is what GetForSave stores.
							GetLayer("Pieces").GetDictElement((int)ispie).elcollapserequired=(int)pieceshash[keypie];
						}						
					break;

				case "PiecesCollapse":
						if(Stat.isLog) Debug.Log("PiecesCollapse "+key);
						pieceshash=(Hashtable) layerHash[key];
						foreach(object keypie in pieceshash.Keys){
							ispie=System.Convert.ToUInt16(keypie);
							GetLayer("Pieces").GetDictElement((int)ispie).elcollapsecount=(int)pieceshash[keypie];
						}						
					break;
					
				case "BlocksCollapseRequired":
						if(Stat.isLog) Debug.Log("BlocksCollapseRequired "+key);
						(GetLayer("Blocks") as LayerBlocks).elCollapseRequired = (int) layerHash[key];
						break;

				case "BlocksCollapse":
						if(Stat.isLog) Debug.Log("BlocksCollapse "+key);
						(GetLayer("Blocks") as LayerBlocks).elCollapseCount = (int) layerHash[key];
						break;

				case "BlocksRequired":
						if(Stat.isLog) Debug.Log("BlocksRequired "+key);
						bool blocksreq = (bool) layerHash[key];
						GlSingleton.I().ReReg("BlocksRequired", blocksreq);
						break;

				case "LevelTime":
						if(Stat.isLog) Debug.Log("LevelTime "+key);
						int levtime = (int) layerHash[key];
						GlSingleton.I().ReReg("LevelTime", levtime);
						break;
						
				case "LevelPlayTime":
						if(Stat.isLog) Debug.Log("LevelPlayTime "+key);
						// Must be a boxed float, the type GetForSave stores for LevelPlayTime.
						float lpltime = (float) layerHash[key];
						Msg.Call("TimeSet", lpltime);
						break;

				case "Blocks":
						GetLayer(key).ClearArea(false);
						GetLayer(key).SetWeightMatrix(layerHash[key] as Hashtable);
						// WaitForSeconds(0) still suspends the coroutine, so each layer's matrix
						// is set on a separate frame.
						yield return new WaitForSeconds(0);
						
						break;
					
				case "Pieces":
						GetLayer(key).ClearArea(false);
						GetLayer(key).SetWeightMatrix(layerHash[key] as Hashtable);
						yield return new WaitForSeconds(0.0f);
						break;

				case "Borders":
						GetLayer(key).ClearArea(false);
						GetLayer(key).SetWeightMatrix(layerHash[key] as Hashtable);
						yield return new WaitForSeconds(0.0f);
						break;
						
			}
			yield return new WaitForSeconds(0.0f);
		}
		// Not waited on, so the console appears in parallel with the layer rebuild below.
		StartCoroutine(ShowConsole());
		// Waits only while ReadyGoEnable is registered and false; if the key is missing, the loop
		// is skipped.
		while(GlSingleton.I().Cont("ReadyGoEnable") && !GlSingleton.I().GetBoolean("ReadyGoEnable"))
			yield return new WaitForSeconds(0.03f);
		
		GetLayer("Borders").UpdateFromHash();
		yield return new WaitForSeconds(0.5f);

		GetLayer("Blocks").UpdateFromHash();
		yield return new WaitForSeconds(0.5f);

		GetLayer("Pieces").UpdateFromHash();
		yield return new WaitForSeconds(0.5f);
		
		GetLayer("Blocks").UpdateFromHashAdd();	
		
		// The freshly loaded level counts as unchanged, and the butterfly hint may play again.
		changed=false;
		buttcomplete=false;
		
		gameMode=gamestate;

	}

	/// <summary>
	/// Waits a frame, then polls every 0.01 s until ConfigMatch3 reports iHide false, and then
	/// sends the three console messages. ConfigMatch3 must be registered.
	/// </summary>
	public IEnumerator ShowConsole(){
		yield return null;
		while((GlSingleton.I().Get("ConfigMatch3") as ConfigMatch3).iHide)
			yield return new WaitForSeconds(0.01f);

		Msg.Call("SetPiecesBar");
		Msg.Call("SetPersonBar");
		Msg.Call("ShowMatch3Console");
	}

	public void Merge() {
		GetLayer("Borders").Merge(3);
		GetLayer("Pieces").Merge(3);
		GetLayer("Blocks").Merge(3);
	}

	/// <summary>
	/// The three fill methods differ only in the values per layer (Borders, Pieces, Blocks): -1,0,0
	/// here, 0,0,0 in FillZeroArea and 0,1,0 in FillZeroOneArea.
	/// </summary>
	public void FillEmptyArea() {
		GetLayer("Borders").FillArea(-1);
		GetLayer("Pieces").FillArea(0);
		GetLayer("Blocks").FillArea(0);
	}
	
	public void FillZeroArea() {
		GetLayer("Borders").FillArea(0);
		GetLayer("Pieces").FillArea(0);
		GetLayer("Blocks").FillArea(0);
	}

	public void FillZeroOneArea() {
		GetLayer("Borders").FillArea(0);
		GetLayer("Pieces").FillArea(1);
		GetLayer("Blocks").FillArea(0);
	}

	public Vector3 GetXGrid(Vector3 vector, int col){
		// Columns are 1-based: column 1 maps to x 0, and column 3 with elSize 0.5 maps to x 1.0.
		// Only x is replaced.
		vector.x=(float)(col-1)*elSize;
		return vector;
	}

	public Vector3 GetYGrid(Vector3 vector, int row){
		// Rows use the same 1-based mapping for y, so row 1 maps to y 0.
		vector.y=(float)(row-1)*elSize;
		return vector;

	}
	
	
	//----------------------------------------------------------------------
	
	
	public void ToggleLabel(){
		// The flipped flag is pushed into every registered layer, panels included, and each layer
		// re-creates its labels before showing or hiding them.
		textLabel=!textLabel;
		foreach (string key in layersdict.Keys) {
		LayerBody lb=layersdict[key] as LayerBody;
		lb.textLabel=textLabel;
		lb.InitTextLabel();
		if(textLabel) lb.ShowText();
		else lb.HideText();
		}
	}

	/// <summary>
	/// A null element passes. Otherwise an element passes when its eldetonate is 0 or 2, or when
	/// its elweight is 0; for example, eldetonate 1 with weight 4 fails.
	/// </summary>
	public bool CheckBlock(Element el){
		if(el!=null)
			if(el.eldetonate==0 || el.eldetonate==2)
				return true;
			else
				if(el.elweight==0)
					return true;
				else
					return false;
		
		else
			return true;		
	}

	
	/// <summary>
	/// When both elements pass CheckBlock, the result is true if either is null or their eldetonate
	/// values differ, so two eldetonate 0 blocks in one cell are refused. Otherwise it is true only
	/// when the piece weight is 0 and either elblock passes while elblockadd fails, or elblock's
	/// eldetonate is 3 and elblockadd passes.
	/// </summary>
	public bool CheckBlockAdd(Element elblock, Element elblockadd, int elpieceweight){
		if(CheckBlock(elblock) && CheckBlock(elblockadd))
		{
			if(elblock!=null && elblockadd!=null){
				if(elblock.eldetonate!=elblockadd.eldetonate )
				return true;
			}else 
				return true;
		}
		else{
			if(CheckBlock(elblock) && !CheckBlock(elblockadd) && elpieceweight==0)
				return true;
				
			if(elblock!=null && elblock.eldetonate==3 && CheckBlock(elblockadd) && elpieceweight==0)
				return true;
				

			
		}
		return false;
	}

	/// <summary>
	/// Weight 0 erases: with a non-empty addkey it deletes that slot, and with an empty addkey it
	/// draws weight 0. A non-zero weight goes through the rules for the target layer. The result is
	/// the drawn or deleted object, or null when a rule refused the change.
	/// </summary>
	public GameObject CreateElement(LayerBody ellayer, Vector2 pos, string addkey, int elweight, bool onborder){
		
		
int bordweight=0;
int piecesweightborder=0;
int blocksaddweight=0;
    GameObject instantiatedObject=null;

    if(elweight==0){
		if(addkey!=string.Empty){
				if(ellayer.layerName=="Blocks"){
				// Removing ice from a block slot returns the piece in that cell to state 0;
				// placing ice further down sets it to state 4.
				int currend = (ellayer as LayerBlocks).GetElementWeight(pos, addkey);	
				if(currend==(ellayer as LayerBlocks).iceWeight){
				LayerPieces pieceslay=(LayerPieces) GetLayer("Pieces");
				Element pieceElement=pieceslay.GetElement(pos, string.Empty);
				if(pieceElement!=null && pieceElement.elsprite)
				{
					PieceInGame pms=(PieceInGame)pieceElement.elsprite.GetComponent(typeof(PieceInGame));
					if(pms)
					pms.SetState(0);
				}
				}
				}
			instantiatedObject=ellayer.DeleteElement(pos, addkey, true);
			}
    	else
    		instantiatedObject=ellayer.DrawElement(pos, elweight, true);
    }else{
    	switch (ellayer.layerName){
    		case "Borders":
    			// A border is drawn only when the cell's Pieces weight, Blocks weight and Blocks
    			// "add" weight are all 0.
    			bordweight=GetLayer("Pieces").GetElementWeight(pos, string.Empty);
    			piecesweightborder=GetLayer("Blocks").GetElementWeight(pos, string.Empty);
    			blocksaddweight=GetLayer("Blocks").GetElementWeight(pos, "add");
    				if(bordweight==0 && piecesweightborder==0 && blocksaddweight==0)
    					instantiatedObject=ellayer.DrawElement(pos, elweight, true);
    				break;
    		case "Pieces":
				// onborder skips every check; only the five-argument overload can set it, and the
				// four-argument one passes false.
				if(onborder) {
					instantiatedObject=ellayer.DrawElement(pos, elweight, true);
				}else{
    			// A piece needs a cell with no border and with both block slots passing
    			// CheckBlock.
    			bordweight=GetLayer("Borders").GetElementWeight(pos, string.Empty);
    				if(bordweight==0){
    					Element blElement=GetLayer("Blocks").GetElement(pos, string.Empty);
    				Element blElementAdd=GetLayer("Blocks").GetElement(pos, "add");
    					if(CheckBlock(blElement) && CheckBlock(blElementAdd))
    						instantiatedObject=ellayer.DrawElement(pos, elweight, true);
    				}
    			}
    				break;
    		case "Blocks":
    				// Dictionary entry for the weight being placed; its eldetonate selects the
    				// single-cell path or the 2x2 path.
    				Element blElementWeight=(Element) ellayer.GetDictElement(elweight);
    				if(blElementWeight.eldetonate!=3)
    				{
    					bordweight=GetLayer("Borders").GetElementWeight(pos, string.Empty);
    					if(bordweight==0){
    						piecesweightborder=GetLayer("Pieces").GetElementWeight(pos, string.Empty);
    						string addKey=string.Empty;
    						// The check runs against the other slot: a block whose eladdkey is
    						// empty is compared with the "add" slot, and any other block with the
    						// main slot.
    						if(blElementWeight.eladdkey==string.Empty)
    							addKey="add";
    						Element blElement=GetLayer("Blocks").GetElement(pos, addKey);
    						
    						if(CheckBlockAdd(blElement, blElementWeight, piecesweightborder)){
    							instantiatedObject=ellayer.DrawElement(pos, elweight, true);
    							if(elweight==(ellayer as LayerBlocks).iceWeight){
    								LayerPieces pieceslay=(LayerPieces) GetLayer("Pieces");
    								Element pieceElement=pieceslay.GetElement(pos, string.Empty);
									if(pieceElement!=null && pieceElement.elsprite)
									{
										PieceInGame pms=(PieceInGame)pieceElement.elsprite.GetComponent(typeof(PieceInGame));
										if(pms)
											pms.SetState(4);
									}
    							}
    						}
    					}
    				}
    				else
    				{
    					// All four artPosition cells must be free of borders and pass
    					// CheckBlockAdd; the first failing cell ends the loop, and only the anchor
    					// cell is drawn.
    					bool success=true;
    					foreach(Vector2 posart in artPosition){
    						bordweight=GetLayer("Borders").GetElementWeight(pos+posart, string.Empty);
    						if(bordweight!=0){
    							success=false;
    							break;
    						}
    						piecesweightborder=GetLayer("Pieces").GetElementWeight(pos+posart, string.Empty);
    						string addKey=string.Empty;
    						if(blElementWeight.eladdkey==string.Empty)
    							addKey="add";
    						Element blElement=GetLayer("Blocks").GetElement(pos+posart, addKey);
    						
    						
    						if(!CheckBlockAdd(blElement, blElementWeight, piecesweightborder)){
    							success=false;
    							break;
    						}
    					}
    					if(success)
    						instantiatedObject=ellayer.DrawElement(pos, elweight, true);
    				}
    				break;
    	}
    }
    // Any drawn or deleted object marks the level as modified; UpdateFromLoad clears the flag.
    if(instantiatedObject)
	changed=true;    
    return instantiatedObject;
	}

	public GameObject CreateElement(LayerBody ellayer, Vector2 pos, string addkey, int elweight){
		return CreateElement(ellayer, pos, addkey, elweight, false);
		
	}
	
	/// <summary>
	/// Collects the enabled weights in the order eldict lists its keys, finds elweight, shifts by
	/// wheel×10 rounded and wraps around the list once. With enabled weights [1,2,3,5], elweight 2
	/// and wheel 0.3, the index is 1+3=4, which wraps to 0 and returns 1. elweight must be among
	/// the enabled weights.
	/// </summary>
	public int GetWheelWeight(LayerBody targetlayer, int elweight, float wheel){
		Array element=new Array();
		
		foreach(int element1 in targetlayer.eldict.Keys)
		{
			if(targetlayer.GetDictElement(element1).elenable)
				element.Add(element1);
		}
		int countlength=element.Count;
		int weightoffset=Mathf.RoundToInt(wheel*10);
		int weightindex=0;
		while((int)element[weightindex]!=elweight)
			weightindex++;
		
		weightindex=weightindex+weightoffset;

		if(weightindex>=countlength)	
			weightindex=weightindex-countlength;
			
		if(weightindex<0)
			weightindex=weightindex+countlength;

		return (int) element[weightindex];
		
	}

	public GameObject GetBrush(LayerBody targetlayer, Vector2 xy, int elweight){
		GameObject instantiatedObject = targetlayer.DrawBrushElement(xy, elweight);
		// The brush gets its own AudioSource that does not play on awake.
		AudioSource audio=instantiatedObject.AddComponent("AudioSource") as AudioSource;
		audio.playOnAwake=false;

		// ElementBrush receives the weight and the main layer that the brush stands for.
		ElementBrush byInStarter=instantiatedObject.AddComponent("ElementBrush") as ElementBrush;
		byInStarter.elweight=elweight;
		byInStarter.targetlayer=targetlayer;
		return instantiatedObject;	
	}
	
	public GameObject CreateElementForPanel(LayerBody ellayer, LayerBody targetlayer, Vector2 pos, int elweight) {
		GameObject instantiatedObject;
		// Panel cells are drawn with the last argument false, while CreateElement uses true.
		instantiatedObject=(GameObject) ellayer.DrawPanelElement(pos, elweight, false);
		if(instantiatedObject){
			BoxCollider bcldr=instantiatedObject.GetComponent("BoxCollider") as BoxCollider;
			// An existing BoxCollider is reused, so an entry never carries two colliders.
			if(!bcldr)
				bcldr=instantiatedObject.AddComponent("BoxCollider") as BoxCollider;
			// ElementInPanel records which weight and which main layer this panel cell refers to.
			ElementInPanel byInStarter=instantiatedObject.AddComponent("ElementInPanel") as ElementInPanel;
			byInStarter.elweight=elweight;
			byInStarter.targetlayer=targetlayer;
		}
		return instantiatedObject;
	}

	/// <summary>
	/// Lays out the enabled entries, plus weight 0 in every case, starting at column 1, row 1, and
	/// moves to the next row once n1 passes bodysize.x. In BlocksPanel an eldetonate 3 entry takes
	/// two columns, is drawn one row lower, and makes the following row break skip an extra row.
	/// With width 4, a normal entry goes to (1,1), a big one to (2,2) and the next one to (4,1),
	/// and the row after that is 3.
	/// </summary>
	public void CreatePanel(LayerBody ellayer, LayerBody targetlayer){
		//Clear layer
		ellayer.ClearArea();
		Element el = null;
		GameObject tmpOb = null;
		int n1=1;
		int n2=1;
		bool blockNotFirst=false;

		int n=0;
		foreach(int element in ellayer.eldict.Keys){
			
			el = ellayer.GetDictElement(element);
			if(el.elenable || element==0){
				int xPanel=n1;
				int yPanel=n2;
				if(el.eldetonate==3 && ellayer.layerName=="BlocksPanel"){
					// A big entry that would start in the last column moves to the start of the
					// next row first, so both of its columns fit.
					if ( n1 > (ellayer.bodysize.x-1) ) {
						n2 = n2 + 1;
						n1 = 1;
						xPanel=n1;
						yPanel=n2;
					}
					yPanel=yPanel+1;
					n1 = n1 + 1;
					blockNotFirst=true;
				}
				tmpOb=CreateElementForPanel(ellayer, targetlayer, new Vector2(xPanel,yPanel), (int) element);
				// The first entry placed is tagged "nomerge" and gets CheckerUpPanel; after the
				// loop, the last entry placed gets CheckerDownPanel.
				if(n==0){
					tmpOb.AddComponent("CheckerUpPanel");
					tmpOb.tag="nomerge";
				}
				n++;
				n1 = n1 + 1;
				if (n1 > ellayer.bodysize.x )
				{
					n1 = 1;
					n2 = n2 + 1;
					if(blockNotFirst){
						blockNotFirst=false;
						n2 = n2 + 1;
					}
				}
			}
		}
		
		if(tmpOb)
		tmpOb.AddComponent("CheckerDownPanel");
		ellayer.Merge(3);
		
	}


	/// <summary>
	/// Acts only while piecesClick is set. The cell must hold a piece with a PieceInGame whose
	/// myState is not 99, and neither block slot may have eldetonate 2. The explosion starts only
	/// when GetExplWeight is above 2, so 3 triggers it and 2 does not.
	/// </summary>
	public void StartExplosive(Vector2 pos){
		if(piecesClick){
			Element el=GetLayer("Pieces").GetElement(pos, string.Empty);
			PieceInGame pms=null;
			if(el!=null && el.elsprite)
				pms=(PieceInGame)el.elsprite.GetComponent(typeof(PieceInGame));
			
			if(!pms || pms.myState==99)
				return;
				
			Element el2=GetLayer("Blocks").GetElement(pos, string.Empty);
			if(el2!=null)
				if(el2.eldetonate==2)
				return;

			el2=GetLayer("Blocks").GetElement(pos, "add");
			if(el2!=null)
				if(el2.eldetonate==2)
				return;

			int explWeight=((GetLayer("Pieces")) as LayerPieces).GetExplWeight(pos, string.Empty);

			if(explWeight>2){
				
				// MaxExplodeWeight keeps the largest value seen and is registered on first use.
				if(GlSingleton.I().Cont("MaxExplodeWeight")){
					int mew=GlSingleton.I().GetInt("MaxExplodeWeight");
					if(explWeight>mew)
						GlSingleton.I().Set("MaxExplodeWeight", explWeight);
					
				}else GlSingleton.I().Reg("MaxExplodeWeight", explWeight);
				
				((GetLayer("Pieces")) as LayerPieces).SetExplode(pos);
			}
		}

	}

	/// <summary>
	/// Moves down one row at a time while the cell below is valid, no layer reports a brake there
	/// and the add slot is not frozen. It returns the lowest free cell, or pos itself when the cell
	/// directly below is blocked. From (3,5), with (3,4) and (3,3) free and (3,2) blocked, it
	/// returns (3,3).
	/// </summary>
	public Vector2 CheckDrop(Vector2 pos) {
		Vector2 posout= pos;
		if(checkDropPos.Contains(pos)){
			if(Stat.isLog) Debug.Log("This position is currently checked: "+pos);
		}else{
			checkDropPos.Add(pos,1);
			
			Vector2 poso=posout+new Vector2(0,-1);
			string key=LayerBody.GetKey(poso);
			
			LayerPieces laypi=(LayerPieces)GetLayer("Pieces");
			LayerBlocks blbl=(LayerBlocks)GetLayer("Blocks");
			LayerBorders laybo=(LayerBorders)GetLayer("Borders");
			
			// Keys are rebuilt from poso on each step, and the block add slot is looked up under
			// "add"+key.
			while (laypi.ValidXY(poso) && 
				!laypi.GetElementRawBrake(key) && 
				!blbl.GetElementFreeze(poso, "add") && 
				!blbl.GetElementRawBrake(key) && 
				!blbl.GetElementRawBrake("add"+key) && 
				!laybo.GetElementRawBrake(key)) {
				posout=poso;
				poso=poso+ new Vector2(0,-1);
				key=LayerBody.GetKey(poso);
			}
			checkDropPos.Remove(pos);
		}
		return posout;
	}

	/// <summary>
	/// Takes at most one diagonal step: down-left if that cell is valid and no layer reports a
	/// brake there, else down-right under the same test, else pos. Unlike CheckDrop, it does not
	/// check the freeze flag.
	/// </summary>
	public Vector2 CheckSlide(Vector2 pos) {
		Vector2 posout= pos;
		
		//check left
		Vector2 poso=posout+new Vector2(-1,-1);
		string key=LayerBody.GetKey(poso);

		if(GetLayer("Pieces").ValidXY(poso) && 
			!GetLayer("Pieces").GetElementRawBrake(key) && 
			!GetLayer("Blocks").GetElementRawBrake(key) && 
			!GetLayer("Blocks").GetElementRawBrake("add"+key) && 
			!GetLayer("Borders").GetElementRawBrake(key)) {
			posout=poso;
		}else {
			// right
			poso=posout+new Vector2(1,-1);
			key=LayerBody.GetKey(poso);
  			
			if( GetLayer("Pieces").ValidXY(poso) && 
				!GetLayer("Pieces").GetElementRawBrake(key) && 
				!GetLayer("Blocks").GetElementRawBrake(key) && 
				!GetLayer("Blocks").GetElementRawBrake("add"+key) && 
				!GetLayer("Borders").GetElementRawBrake(key)) {
				
				posout=poso;
	  		}
		}
		return posout;
	}

	/// <summary>
	/// Picks uniformly among enabled piece weights whose eldetonate is not 3, except on the
	/// counter-reset call, which picks only among eldetonate 3 pieces. Returns 0 when nothing
	/// qualifies. Random.Range with ints excludes the upper bound, so every index is in range.
	/// </summary>
	public int GetRandomWeight(){
		randomPieceCount++;
		bool alwaysRainbow = false;

		if(randomPieceCount>randomPieceMax){
			randomPieceCount=0;
			alwaysRainbow=true;
		}

		Array element=new Array();
		
		Element pie = null;
		foreach(object element1 in GetLayer("Pieces").eldict.Keys)
		{
			pie = GetLayer("Pieces").GetDictElement((int)element1 );
			if(pie.elenable) {
				if(alwaysRainbow){
					if(pie.eldetonate==3)
					element.Add(element1);
				}else{
						if(pie.eldetonate!=3)
						element.Add(element1);
					}
				}
		}
		if(element.Count > 0){
			int numberOfPiece=UnityEngine.Random.Range(0, element.Count);
			return (int) element[numberOfPiece];
		}else 
			return 0;
	}
	
	/// <summary>
	/// The same choice as GetRandomWeight without the periodic switch, and it does not touch
	/// randomPieceCount.
	/// </summary>
	public int GetRandomWeight2(){
		Array element=new Array();
		
		Element pie = null;
		foreach(object element1 in GetLayer("Pieces").eldict.Keys)
		{
			pie=GetLayer("Pieces").GetDictElement((int)element1);
			if(pie.elenable)
				if(pie.eldetonate!=3)
				element.Add(element1);
		}
		if(element.Count > 0){
			int numberOfPiece=UnityEngine.Random.Range(0, element.Count);
			return (int) element[numberOfPiece];
		}else 
			return 0;
	}

	public bool GetActive(){
		return actived;
	}
	
	/// <summary>
	/// Showing enables the two anchors and the three main layers and leaves the panels and the grid
	/// as they are. Hiding disables the anchors and the grid, polls every 0.1 s until ConfigMatch3
	/// is registered, then hides the console and all six layers. actived changes only at the end,
	/// so GetActive reports the old state during that wait.
	/// </summary>
	public IEnumerator Active(bool state){
		GlSingleton.I().GetGO("DictAnchor").SetActiveRecursively(state);
		GlSingleton.I().GetGO("BrushAnchor").SetActiveRecursively(state);

		if(state){
			GetLayer("Borders").Active(true);
			GetLayer("Pieces").Active(true);
			GetLayer("Blocks").Active(true);

		}else{
			GlSingleton.I().GetGO("GridAnchor").SetActiveRecursively(false);
			GlSingleton.I().GetGO("BrushAnchor").SetActiveRecursively(false);

			
			while(!GlSingleton.I().Cont("ConfigMatch3")){
				yield return new WaitForSeconds(0.1f);
			}
			Msg.Call("HideMatch3Console");
			
			GetLayer("Borders").Active(false);
			GetLayer("Pieces").Active(false);
			GetLayer("Blocks").Active(false);
			
			
			GetLayer("BordersPanel").Active(false);
			GetLayer("PiecesPanel").Active(false);
			GetLayer("BlocksPanel").Active(false);
		}
		actived=state;
		yield return null;
	}

	public void BurnPiece (Vector2 pos){
		if(GetLayer("Pieces").ValidXY(pos)){
			Element el = null;
			el = (Element) GetLayer("Pieces").GetElement(pos, string.Empty);
			// Only a piece with a sprite and an eldetonate other than 3 burns, and only then does
			// the add block in the same cell get FullExplode.
			if(el!= null && el.elsprite && el.eldetonate!=3){
			Msg.Call(el.elsprite, "Burning", new ExplodeData(0, 1.7f, 1));
			
			el = (Element) GetLayer("Blocks").GetElement(pos, "add");
			if(el!= null && el.elsprite)
				Msg.Call(el.elsprite, "FullExplode", new ExplodeData(0, 10));
			}
		}
	}

	/// <summary>
	/// Sends Explode to the piece and FullExplode to both block slots in the cell; the Now variant
	/// sends the same messages with 0 in place of 1.7.
	/// </summary>
	public void ExplodeElements (Vector2 pos){
		if(GetLayer("Pieces").ValidXY(pos)){
			Element el = null;
			el = (Element) GetLayer("Pieces").GetElement(pos, string.Empty);
			if(el!= null && el.elsprite)
				Msg.Call(el.elsprite, "Explode", new ExplodeData(0, 1.7f, 1));
			el = (Element) GetLayer("Blocks").GetElement(pos, string.Empty);
			if(el!= null && el.elsprite)
				Msg.Call(el.elsprite, "FullExplode", new ExplodeData(0, 1.7f));
			el = (Element) GetLayer("Blocks").GetElement(pos, "add");
			if(el!= null && el.elsprite)
				Msg.Call(el.elsprite, "FullExplode", new ExplodeData(0, 1.7f));
		}
	}
	
	public void ExplodeElementsNow (Vector2 pos){
		if(GetLayer("Pieces").ValidXY(pos)){
			Element el = null;
			el = (Element) GetLayer("Pieces").GetElement(pos, string.Empty);
			if(el!= null && el.elsprite)
				Msg.Call(el.elsprite, "Explode", new ExplodeData(0,0,1));
			el = (Element) GetLayer("Blocks").GetElement(pos, string.Empty);
			if(el!= null && el.elsprite)
				Msg.Call(el.elsprite, "FullExplode", new ExplodeData(0,0));
			el = (Element) GetLayer("Blocks").GetElement(pos, "add");
			if(el!= null && el.elsprite)
				Msg.Call(el.elsprite, "FullExplode", new ExplodeData(0,0));
		}
	}
	/// <summary>
	/// Affects only the two block slots and leaves the piece alone; ExplodeBlockNow passes 0 in
	/// place of 1.7.
	/// </summary>
	public void ExplodeBlock (Vector2 pos){
		if(GetLayer("Blocks").ValidXY(pos)){
			Element el = null;
			el = (Element) GetLayer("Blocks").GetElement(pos, string.Empty);
			if(el!= null && el.elsprite)
				Msg.Call(el.elsprite, "FullExplode", new ExplodeData(0,1.7f));
			el = (Element) GetLayer("Blocks").GetElement(pos, "add");
			if(el!= null && el.elsprite)
				Msg.Call(el.elsprite, "FullExplode", new ExplodeData(0,1.7f));
		}
	}
	public void ExplodeBlockNow (Vector2 pos){
		if(GetLayer("Blocks").ValidXY(pos)){
			Element el = null;
			el = (Element) GetLayer("Blocks").GetElement(pos, string.Empty);
			if(el!= null && el.elsprite)
				Msg.Call(el.elsprite, "FullExplode", new ExplodeData(0,0));
			el = (Element) GetLayer("Blocks").GetElement(pos, "add");
			if(el!= null && el.elsprite)
				Msg.Call(el.elsprite, "FullExplode", new ExplodeData(0,0));
		}
	}
	
	/// <summary>
	/// Sends Disperse to both block slots of the cell.
	/// </summary>
	public void DisperseBlock (Vector2 pos){
		if(GetLayer("Blocks").ValidXY(pos)){
			Element el = null;
			el = (Element) GetLayer("Blocks").GetElement(pos, string.Empty);
			if(el!= null && el.elsprite)
				Msg.Call(el.elsprite, "Disperse", new ExplodeData(0,1.7f));
			el = (Element) GetLayer("Blocks").GetElement(pos, "add");
			if(el!= null && el.elsprite)
				Msg.Call(el.elsprite, "Disperse", new ExplodeData(0,1.7f));
		}
	}
	
	/// <summary>
	/// A piece with eldetonate 3 is exploded instead of receiving DisperseAround; both block slots
	/// always receive DisperseAround.
	/// </summary>
	public void DisperseAroundElements (Vector2 pos){
		if(GetLayer("Pieces").ValidXY(pos)){
			Element el = null;

			el = (Element) GetLayer("Pieces").GetElement(pos, string.Empty);
			if(el!= null && el.elsprite)
				if(el.eldetonate==3)
					Msg.Call(el.elsprite, "Explode", new ExplodeData(0,1.7f, 1));
				else
					Msg.Call(el.elsprite, "DisperseAround", new ExplodeData(0,1.7f, 1));
			el = (Element) GetLayer("Blocks").GetElement(pos, string.Empty);
			if(el!= null && el.elsprite)
				Msg.Call(el.elsprite, "DisperseAround", new ExplodeData(0,1.7f));
			el = (Element) GetLayer("Blocks").GetElement(pos, "add");
			if(el!= null && el.elsprite)
				Msg.Call(el.elsprite, "DisperseAround", new ExplodeData(0,1.7f));
		}
	}

	
	/// <summary>
	/// Recolours only a non-empty piece whose eldetonate is not 3, passing epicentreWeight in the
	/// message.
	/// </summary>
	public void ColorElements(Vector2 pos, int epicentreWeight)	{
		if(GetLayer("Pieces").ValidXY(pos)){
			Element el = null;
			el = (Element) GetLayer("Pieces").GetElement(pos, string.Empty);
			if( el != null)
				if(el.elweight !=0 && el.eldetonate!=3)
					Msg.Call(el.elsprite, "ChangeColor", new ExplodeData(epicentreWeight,0));
		}
	}

	/// <summary>
	/// Places ice in the add slot unless that slot already holds ice or the position is in
	/// defElements. The placement goes through CreateElement, so its block rules apply and a piece
	/// in the cell is set to state 4.
	/// </summary>
	public void FreezeBlock(Vector2 pos){
		if(GetLayer("Blocks").ValidXY(pos)){
			int blkAdd = GetLayer("Blocks").GetElementWeight(pos, "add");
			if(blkAdd!= ((GetLayer("Blocks") as LayerBlocks).iceWeight) && !((GetLayer("Blocks") as LayerBlocks).defElements.Contains(pos))) {
				GameObject icElement = CreateElement(GetLayer("Blocks"), pos, "add", (GetLayer("Blocks") as LayerBlocks).iceWeight);
			}
		}
	}

}
