/*
 * Drives the on-screen console of a match-3 level: a bar of up to four goal slots, three person
 * and artifact slots, a time bar with a main-person sprite, a score text and a coin. Start finds
 * the console objects by scene path and caches the digits' transforms, and the public handlers are
 * then driven by Msg events registered in OnEnable. Show and Hide move the console into and out of
 * view and set iHide, which every bar refresh and time update checks first. Bar refreshes run as
 * coroutines guarded by busy flags, and the time bar feeds a low-time alarm whose tick interval
 * shrinks while it lasts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ConfigMatch3 : MonoBehaviour
{
	/// <summary>
	/// Seconds between alarm ticks when the low-time phase starts; DoLowTimeTick takes
	/// lowTimeTickDecrease off after each tick and stops at 0.1, so from 0.75 it reaches the floor
	/// after 65 ticks.
	/// </summary>
	public float lowTimeTickStart = 0.75f;
	public float lowTimeTickDecrease = 0.01f;
	/// <summary>
	/// Remaining level time in seconds below which CheckLowTime reports the low-time state.
	/// </summary>
	public float lowTimeTickLength = 20f;
	public float lowTimeTickDelay;
	
	public GameObject[] persons = new GameObject[3];
	public GameObject[] mds = new GameObject[3];
	public GameObject[] mdborders = new GameObject[3];
	
	public GameObject[] pieces = new GameObject[4];
	public GameObject[] pieceborders = new GameObject[4];
	public UnityScript.Lang.Array tasksounds;
	public bool[] taskcompl = new bool[4];
	
	public GameObject[] piecetexts = new GameObject[4];
	
	public GameObject mainperson;

	public GameObject timeBar;
	public GameObject textScore;
	public GameObject goCoin;

	/// <summary>
	/// Base x texture offset of the time bar, read from its material in Start; every show resets
	/// the bar to it, and SetTimeBar shifts away from it.
	/// </summary>
	public float timeBarTextureOffset;
	public float timeBarScale = 0.3f;
	public Vector3 textOffset = new Vector3(0, 0.091362f * -1, 0.268f * -1);

	public GameObject[] timedigit = new GameObject[12];
	public Vector3[] timedigitpos = new Vector3[12];
	public Quaternion[] timedigitrot = new Quaternion[12];
	public Vector3[] timedigitscale = new Vector3[12];

	public GameObject timeBack;
	/// <summary>
	/// Element key last shown in each goal slot, or 9999 for the blocks goal; a change resets the
	/// slot's texture mapping.
	/// </summary>
	public int[] pieceinbar = new int[4];

	/// <summary>
	/// While true, the bar refreshes and SetTime do nothing; the Show methods clear it and
	/// HideMatch3Console sets it.
	/// </summary>
	public bool iHide = true;
	public GameObject goLevelNum;

	/// <summary>
	/// Busy flags that let only one DoSetPiecesBar or DoSetPersonBar run at a time; later calls
	/// wait until the flag clears.
	/// </summary>
	private bool iSetPiecesBar = false;
	private bool iSetPersonBar = false;
	
	private bool crowenabled = false;
	private Vector3 mainpersonScale;

	/// <summary>
	/// Result of the previous CheckLowTime call, so SetTimeBar can spot the first frame of the
	/// low-time state.
	/// </summary>
	private int oldlowt = 0;
	/// <summary>
	/// Time.time of the last alarm tick.
	/// </summary>
	private float oldlowtick;
	
	private GameObject particlesFlashDPrefab;

	private bool endTimeGameOver = false;

	/// <summary>
	/// Each listener added here is removed under the same name in OnDisable, so a disabled console
	/// gets no events.
	/// </summary>
	void OnEnable()
	{
		Msg.AddListener ("AddScore", AddScore);

		Msg.AddListener ("SetPiecesBar", SetPiecesBar);
		Msg.AddListener ("SetPersonBar", SetPersonBar);
		Msg.AddListener ("ShowMatch3Console", ShowMatch3Console);
		Msg.AddListener ("HideMatch3Console", HideMatch3Console);
		Msg.AddListener ("ShowEmptyMatch3Console", ShowEmptyMatch3Console);
		
		Msg.AddListener ("Match3InitDigit", Match3InitDigit);
		Msg.AddListener ("SetTime", SetTime);
		Msg.AddListener ("SetCrow", SetCrow);
		Msg.AddListener ("DropCrow", DropCrow);

		Msg.AddListener ("LowTimeTick", LowTimeTick);
		Msg.AddListener ("EndTimeGameOver", EndTimeGameOver);
	}

	void OnDisable()
	{
		Msg.RemoveListener ("AddScore", AddScore);
		
		Msg.RemoveListener ("SetPiecesBar", SetPiecesBar);
		Msg.RemoveListener ("SetPersonBar", SetPersonBar);
		Msg.RemoveListener ("ShowMatch3Console", ShowMatch3Console);
		Msg.RemoveListener ("HideMatch3Console", HideMatch3Console);
		Msg.RemoveListener ("ShowEmptyMatch3Console", ShowEmptyMatch3Console);
		
		Msg.RemoveListener ("Match3InitDigit", Match3InitDigit);
		Msg.RemoveListener ("SetTime", SetTime);
		Msg.RemoveListener ("SetCrow", SetCrow);
		Msg.RemoveListener ("DropCrow", DropCrow);
		
		Msg.RemoveListener ("LowTimeTick", LowTimeTick);
		Msg.RemoveListener ("EndTimeGameOver", EndTimeGameOver);
	}

	void Start ()
	{
		// Registers this component and the score, coin and time bar objects with GlSingleton so
		// other code can reach them by name.
		GlSingleton.I ().Reg ("ConfigMatch3", this);
		
		textScore = GlSingleton.I().Reg ("TextScore", GameObject.Find ("MenuMatch3/TextScore")) as GameObject;

		goCoin = GameObject.Find ("M_Cons_Match3/Coin");
		GlSingleton.I ().Reg ("Match3Coin", goCoin);
		goCoin.AddComponent (typeof(Button_CoinMouseOver));
		goCoin.AddComponent (typeof(ConsoleCoin));
		
		GameObject go5 = GameObject.Find ("M_Cons_Match3/Button_Menu");
		MenuElement.SetButton (go5, "Button_Abort");
		
		GameObject go5b = GameObject.Find ("M_Cons_Match3/Button_Quest");
		MenuElement.SetButton (go5b, "Button_Help");
		
		GameObject go6 = GameObject.Find ("M_Cons_Match3/Text_Coins");
		goLevelNum = GlSingleton.I ().CreateLevelNum (gameObject, go6);
		
		timeBack = GameObject.Find ("Border_TimeBack");
		// Gets the time back's MeshCollider and adds one only if it is missing.
		MeshCollider meshCollider1 = (MeshCollider)(timeBack.GetComponent ("MeshCollider"));
		if (!(meshCollider1))
			meshCollider1 = (MeshCollider)(timeBack.AddComponent ("MeshCollider"));

		int i;
		// Border_Pers01..03, Border_MDD01..03 and Border_MD01..03 fill the three person and
		// artifact slots; the four goal slots then use the numbers 04..07.
		for (i = 0; i < 3; i++)
		{
			persons [i] = GameObject.Find ("M_Cons_Match3/Border_Pers0" + (i + 1));
			mds [i] = GameObject.Find ("M_Cons_Match3/Border_MDD0" + (i + 1));
			mdborders [i] = GameObject.Find ("M_Cons_Match3/Border_MD0" + (i + 1));
		}

		for (i = 0; i < 4; i++)
		{
			pieces [i] = GameObject.Find ("M_Cons_Match3/Border_MDD0" + (i + 4));
			pieceborders [i] = GameObject.Find ("M_Cons_Match3/Border_MD0" + (i + 4));
			taskcompl [i] = false;
		}

		string str = null;
		// "D2" pads to two digits, so the names run Digit01 to Digit12; the cached local pose and
		// scale are what Match3InitDigit restores.
		for (i = 0; i < 12; i++)
		{
			str = (i + 1).ToString ("D2");
			timedigit[i] = GameObject.Find ("M_Cons_Match3/Digit" + str);
			timedigitpos[i] = timedigit[i].transform.localPosition;
			timedigitrot[i] = timedigit[i].transform.localRotation;
			timedigitscale[i] = timedigit[i].transform.localScale;
		}
		
		tasksounds = new UnityScript.Lang.Array ();
		
		// The main person's scale is cached so DoShowEmptyMatch3Console and SetCrow can restore it
		// after SetCrow shrinks it.
		mainperson = GameObject.Find ("M_Cons_Match3/Border_Pers04");
		mainpersonScale = mainperson.transform.localScale;
		timeBar = GlSingleton.I().Reg ("TimeBar", GameObject.Find ("M_Cons_Match3/TimeBar")) as GameObject;
		timeBarTextureOffset = timeBar.renderer.material.mainTextureOffset.x;

		// iHide starts true, so these refreshes and SetTime(0) return without changes until a Show
		// method has run.
		SetPiecesBar();
		SetPersonBar();

		SetTime(0f);
		
		particlesFlashDPrefab = (GameObject)(Resources.Load ("Effect/FlashParticles6_prefab"));
	}

	/// <summary>
	/// Puts each digit back at its cached position and rotation at once, and tweens its scale back
	/// over 0.5 seconds.
	/// </summary>
	public void Match3InitDigit ()
	{
		for (int i = 0; i < 12; i++)
		{
			timedigit[i].transform.localPosition = timedigitpos[i];
			timedigit[i].transform.localRotation = timedigitrot[i];
			iTween.scaleTo(timedigit[i], new Hashtable{{"time",0.5f},
				{"scale",timedigitscale[i]}});
		}
	}
	
	public void EndTimeGameOver ()
	{
		endTimeGameOver = true;
	}

	public void ShowMatch3Console ()
	{
		StartCoroutine (DoShowMatch3Console());
	}
	
	/// <summary>
	/// Restores the time bar and moves the console to x = 0, y = 0 while keeping its z, then
	/// replaces any ChargeDevice on the active coin with a new one.
	/// </summary>
	public IEnumerator DoShowMatch3Console ()
	{
		endTimeGameOver = false;
		Vector2 textureOffset = timeBar.renderer.material.mainTextureOffset;
		textureOffset.x = timeBarTextureOffset;
		timeBar.renderer.material.mainTextureOffset = textureOffset;
				
		Vector3 position = gameObject.transform.localPosition;
		position.x = 0;
		position.y = 0;
		gameObject.transform.localPosition = position;
		
		if (goCoin.active)
		{
			ChargeDevice coinCharge = (ChargeDevice)(goCoin.GetComponent ("ChargeDevice"));
				
			if (coinCharge)
				coinCharge.Destruct ();
				
			coinCharge = (ChargeDevice)(goCoin.AddComponent ("ChargeDevice"));

			// Polls every 0.1 seconds until "GameType" is registered or its string is not empty,
			// so the coin charge is set for a known game type.
			while (!GlSingleton.I ().Cont ("GameType") && (GlSingleton.I ().GetString ("GameType") == string.Empty))
				yield return new  WaitForSeconds (0.1f);

			coinCharge.StartCoroutine_Auto (coinCharge.SetCoinVisualCharge (GlSingleton.I ().GetString ("GameType")));
		}
		
		iHide = false;

		// The level number text is updated only when "LevelNumber" is registered.
		if (GlSingleton.I ().Cont ("LevelNumber"))
		{
			string str = Convert.ToString (GlSingleton.I ().GetInt ("LevelNumber"));
			GlSingleton.I().SetText (goLevelNum, str);
		}
	}
	
	/// <summary>
	/// Does the same as the plain show, but fades the console in over FaderShower and does not
	/// touch the coin or the level number.
	/// </summary>
	public void ShowFadeConsole ()
	{
		endTimeGameOver = false;
		Vector2 textureOffset = timeBar.renderer.material.mainTextureOffset;
		textureOffset.x = timeBarTextureOffset;
		timeBar.renderer.material.mainTextureOffset = textureOffset;

		(GlSingleton.I().Get ("FaderShower") as FaderShower).StartCoroutine_Auto
			((GlSingleton.I().Get ("FaderShower") as FaderShower).Show (gameObject, 1.0f, 1.0f));

		Vector3 position = gameObject.transform.localPosition;
		position.x = 0;
		position.y = 0;
		gameObject.transform.localPosition = position;

		iHide = false;
	}
	
	public void ShowEmptyMatch3Console ()
	{
		StartCoroutine (DoShowEmptyMatch3Console());
	}
	
	public IEnumerator DoShowEmptyMatch3Console ()
	{
		endTimeGameOver = false;
		Vector2 textureOffset = timeBar.renderer.material.mainTextureOffset;
		textureOffset.x = timeBarTextureOffset;
		timeBar.renderer.material.mainTextureOffset = textureOffset;
		
		// Only Arcade shows the main person when the console is emptied; in Story it stays hidden
		// until SetCrow brings it in.
		if (GlSingleton.I().GetString ("GameType") == "Arcade")
		{
			mainperson.transform.localScale = mainpersonScale;
			mainperson.active = true;
		}
		else
			mainperson.active = false;
		
		// Slots are cleared before tasksounds is emptied, so goals reached in the new level play
		// their completion sound again.
		yield return StartCoroutine_Auto (DisablePieces());
		yield return StartCoroutine_Auto (DisablePerses());
		
		tasksounds.Clear ();
		
		Vector3 position = gameObject.transform.localPosition;
		position.x = 0;
		position.y = 0;
		gameObject.transform.localPosition = position;
		
		iHide = false;
	}

	/// <summary>
	/// Finishes the slots' running tweens and waits one frame before turning the slots off, so no
	/// tween is still moving an inactive object; it also clears every completion flag.
	/// </summary>
	public IEnumerator DisablePieces () 
	{
		for (int i = 0; i < 4; i++)
		{
			iTween.finish (pieces[i]);
			iTween.finish (pieceborders[i]);
			if (piecetexts[i])
				iTween.finish (piecetexts[i]);
		}

		yield return null;

		for (int i = 0; i < 4; i++)
		{
			pieces[i].active = false;
			pieceborders[i].active = false;
			taskcompl[i] = false;
			if (piecetexts[i])
				piecetexts[i].active = false;
		}
	}
 
	/// <summary>
	/// Each artifact's MagicPick is destroyed in turn, and that destruction is awaited before the
	/// next slot is handled.
	/// </summary>
	public IEnumerator DisablePerses () 
	{
		for (int i = 0; i < 3; i++)
		{ 
			iTween.finish (persons[i]);
			iTween.finish (mds[i]);
			iTween.finish (mdborders[i]);
			yield return StartCoroutine_Auto (DisableMagic (mds[i]));
		}

		yield return null;

		for (int i = 0; i < 3; i++)
		{ 
			persons[i].active = false;
			mds[i].active = false;
			mdborders[i].active = false;
		}
	}
	
	public IEnumerator DisableMagic (GameObject go)  
	{ 
		MagicPick mPick = (MagicPick)(go.GetComponent ("MagicPick"));
		if (mPick)
			yield return mPick.StartCoroutine_Auto (mPick.Destruct());
	} 
 	
 	/// <summary>
 	/// Hides the console by moving it to x = -10, y = 10 instead of deactivating it, so its
 	/// handlers keep working.
 	/// </summary>
 	public void HideMatch3Console ()
	{
		iHide = true;
		Vector3 position = gameObject.transform.localPosition;
		position.x = -10;
		position.y = 10;
		gameObject.transform.localPosition = position;
	}
	
	/// <summary>
	/// Creates the goal slot's text on first use, anchored and aligned to the centre and shifted by
	/// textOffset; later calls only change the text when it differs.
	/// </summary>
	public IEnumerator SetTextPanel (int cnt, string str)
	{
		SpriteTextMesh textMesh = null;

		string tname = null;
		if (!piecetexts[cnt])
		{
			tname = "ConsoleTx_" + cnt;
			piecetexts[cnt] = GlSingleton.I().CreateText (tname,pieces[cnt],0.15f,0.435f,str);
			piecetexts[cnt].transform.localPosition = piecetexts[cnt].transform.localPosition + textOffset;
			textMesh = piecetexts[cnt].GetComponent ("SpriteTextMesh") as SpriteTextMesh;
			textMesh.Anchor = TextAnchor.MiddleCenter;
			textMesh.Alignment = TextAlignment.Center;
		}
		else 
		{
			textMesh = (SpriteTextMesh)(piecetexts[cnt].GetComponent ("SpriteTextMesh"));
			if (textMesh.Text != str)
				textMesh.Text = str;
		}

		// A fade-in from alpha 0 is needed only when the text was inactive; a visible text just
		// changes its string.
		bool needfadein = false;
		if (!piecetexts[cnt].active)
			needfadein = true;
		piecetexts[cnt].active = true;
		iTween.stopType (piecetexts[cnt], "fade");

		// One frame passes after running fade tweens are stopped and before the alpha is set and a
		// new fade starts.
		yield return null;

		if (needfadein)
		{
			needfadein = false;
			GlSingleton.I().SetAlpha (piecetexts[cnt], 0f);

			iTween.fadeTo (piecetexts[cnt],new Hashtable{{"time", 0.5f},
				{"includeChildren", false}, {"alpha", 1f}});
		}
	}
	
	/// <summary>
	/// Spawns the "FlashParticles2" object at the target and destroys it after 0.5 seconds.
	/// </summary>
	public IEnumerator FlashParticles (GameObject go)
	{
		GameObject 	flp = (GameObject)(Instantiate(GlSingleton.I().GetGO ("FlashParticles2")));
		flp.transform.position = go.transform.position;
					
		yield return new WaitForSeconds(0.5f);
					
		Destroy (flp);
	}

	public void SetPiecesBar ()
	{
		StartCoroutine (DoSetPiecesBar());
	}

	/// <summary>
	/// Rebuilds the goal slots from the Pieces layer's elements and the Blocks layer, then raises
	/// GoalComplete when every visible goal is done.
	/// </summary>
	public IEnumerator DoSetPiecesBar ()
	{ 
		if (iHide)
			yield break;

		// A caller that finds another refresh running waits in 0.03 second steps, and gives up if
		// the end of level time was reported meanwhile.
		while (iSetPiecesBar)
		{
			if (endTimeGameOver)
				yield break;
			yield return new  WaitForSeconds (0.03f);
		}
		
		// iHide is checked again because the console may have been hidden during the wait.
		if (iHide)
			yield break;
		iSetPiecesBar = true;

		if (!GlSingleton.I ().Cont ("GameArea"))
		{
			iSetPiecesBar = false;
			yield break;
		}

		LayerPieces lpieces = (LayerPieces)(GlSingleton.I().GetGA().GetLayer ("Pieces"));
		LayerBlocks lblocks = (LayerBlocks)(GlSingleton.I().GetGA().GetLayer ("Blocks"));
		if (lpieces == null || lblocks == null)
		{
			iSetPiecesBar = false;
			yield break;
		}

		// Works on a copy of the element table so the real table can change while this coroutine
		// yields; the copy is cleared at the end.
		Hashtable eldict = (Hashtable)(lpieces.eldict.Clone ());
		Element el = null;
		// Elements fill slots from 3 downward and stop before slot 0, so at most three elements
		// are shown and the blocks goal takes the next free slot.
		int i = 3;
		int cnt1 = 0;
		int cnt2 = 0;
		string str = null;
		bool needfadein = false;
		SpriteAtlasTexture spriteAtlasTexture = null;
		
		yield return new WaitForSeconds (UnityEngine.Random.value * 0.05f);
		
		int val = 0;
		foreach (int key in eldict.Keys)
		{
			if (i < 1)
				break;
			el = (Element)(eldict[key]);
			
			// Only enabled elements with a positive required count and a detonate value other than
			// 3 get a slot.
			if (!el.elenable || !(el.elcollapserequired > 0) || el.eldetonate == 3)
				continue;
			
			if (!pieceborders[i].active)
				needfadein = true;
			
			pieces[i].renderer.material.mainTexture = el.eltexture;
			pieceborders[i].active = true;
			pieces[i].active = true;

			if (pieceinbar[i] != key)
			{
				pieceinbar[i] = key;

				spriteAtlasTexture = (SpriteAtlasTexture)(pieces[i].GetComponent ("SpriteAtlasTexture"));
				// A new element in the slot drops any sprite atlas left on it and resets the
				// texture offset and scale, so its whole texture shows.
				if (spriteAtlasTexture)
					Destroy (spriteAtlasTexture);
				
				pieces[i].renderer.material.SetTextureOffset ("_MainTex", new Vector2(0,0));
				pieces[i].renderer.material.SetTextureScale ("_MainTex",new Vector2(1,1));
			}

			iTween.stopType (pieceborders[i], "fade");
			iTween.stopType (pieces[i], "fade");
			yield return null;
			
			if (needfadein)
			{
				needfadein = false;
				GlSingleton.I().SetAlpha (pieceborders[i], 0f);
				GlSingleton.I().SetAlpha (pieces[i], 0f);

				iTween.fadeTo (pieceborders[i],new Hashtable{{"time", 0.5f},
					{"includeChildren", false}, {"alpha", 1f}});
				iTween.fadeTo (pieces[i],new Hashtable{{"time", 0.5f},
					{"includeChildren", false}, {"alpha", 1f}});
			}

			// Shows the remaining count, for example required 10 and collapsed 7 gives "3"; zero
			// or less shows a fixed marker character instead.
			cnt1 = el.elcollapserequired - el.elcollapsecount;
			if (cnt1 <= 0)
			{
				str = char.ToString ((char)1639);
				// tasksounds holds the slots that already played their completion sound, so each
				// goal plays it once per level; the sound and flash wait until the slot's text
				// exists.
				if (!((IList)tasksounds).Contains (pieces[i]))
				{
					tasksounds.Add (pieces[i]);
					taskcompl[i] = true;
					if (piecetexts[i])
					{
						(GlSingleton.I().Get ("SoundUtils") as SoundUtils).PlaySound (pieces[i],
							"LevelTaskCompletedSound");
						
						StartCoroutine_Auto (FlashParticles (piecetexts[i]));
					}
				}
			}
			else
			{
				str = Convert.ToString (cnt1);
				taskcompl[i] = false;
			}

			StartCoroutine_Auto (SetTextPanel (i, str));

			i -= 1;
			yield return null;
		}

		yield return new WaitForSeconds (UnityEngine.Random.value * 0.05f);
		
		// The blocks goal is shown unless "BlocksRequired" is registered and false.
		if (!GlSingleton.I ().Cont ("BlocksRequired") || GlSingleton.I().GetBoolean ("BlocksRequired"))
		{
			if (!pieceborders[i].active)
				needfadein = true;

			pieceborders[i].active = true;
			pieces[i].active = true;

			// Switching the slot to the blocks goal gives it the Blocks layer material and an
			// atlas frame; the 9999 key keeps this from being repeated on each refresh.
			if (pieceinbar[i] != 9999)
			{
				pieceinbar[i] = 9999;
				pieces[i].renderer.material = lblocks.elMaterial;
				(GlSingleton.I().Get ("GraphicUtils") as GraphicUtils).SetSpriteAtlas (pieces[i], 16, 16, 207, false);
			}

			iTween.stopType (pieceborders[i],"fade");
			iTween.stopType (pieces[i],"fade");
			yield return null;

			if (needfadein)
			{
				needfadein = false;
			
				GlSingleton.I().SetAlpha (pieceborders[i], 0f);
				GlSingleton.I().SetAlpha (pieces[i], 0f);

				iTween.fadeTo (pieceborders[i],new Hashtable{{"time", 0.5f},
					{"includeChildren", false}, {"alpha", 1f}});
				iTween.fadeTo (pieces[i],new Hashtable{{"time", 0.5f},
					{"includeChildren", false}, {"alpha", 1f}});
			}

			// The blocks goal shows the percentage still left, for example 30 of 120 collapsed
			// gives cnt2 = 25 and "75%"; a required count of 0 means done.
			if (lblocks.elCollapseRequired == 0)
				cnt1 = 0;
			else
			{
				cnt2 = (int)((lblocks.elCollapseCount * 1.0f/ lblocks.elCollapseRequired) * 100);
				cnt1 = 100 - cnt2;
			}

			if (cnt1 <= 0)
			{
				str = char.ToString ((char)1639);
				if (!((IList)tasksounds).Contains (pieces[i]))
				{
					tasksounds.Add (pieces[i]);
					taskcompl[i] = true;
					if (piecetexts[i])
					{
						(GlSingleton.I().Get ("SoundUtils") as SoundUtils).PlaySound (pieces[i],
							"LevelTaskCompletedSound");
						
						StartCoroutine_Auto (FlashParticles (piecetexts[i]));
					}
				}
			}
			else
			{
				str = Convert.ToString (cnt1) + "%";
				taskcompl[i] = false;
			}

			StartCoroutine_Auto (SetTextPanel (i, str));
			i -= 1;
			
			yield return null;
		}
		
		// Every slot from 0 to the last unused index is hidden, for example with two elements and
		// the blocks goal slot 0 is hidden.
		for (val = 0; val <= i; val++)
		{
			pieceborders[val].active = false;
			pieces[val].active = false;
			if (piecetexts[val])
				piecetexts[val].active = false;
			taskcompl[val] = false;
		}
		
		GlSingleton.I ().ClearHash (eldict);

		// GoalComplete is raised only once per level, when all visible goals are done and either
		// no post-level load is pending or the game is Arcade.
		if (!GlSingleton.I().Cont ("GoalComplete") || !(GlSingleton.I().GetBoolean ("GoalComplete")))
			if (CheckComplete())
				if (!GlSingleton.I ().Cont ("LoadPostLevel") || !(GlSingleton.I().GetBoolean ("LoadPostLevel"))
					|| GlSingleton.I().GetString ("GameType") == "Arcade")
					Msg.Call ("GoalComplete");

		iSetPiecesBar = false;
	}
	
	/// <summary>
	/// Returns true when every active goal slot is marked complete, and also when no slot is
	/// active.
	/// </summary>
	public bool CheckComplete ()
	{
		bool res = true;
		
		for (int i = 0; i < 4; i++)
			if (pieces[i].active)
				if (!taskcompl[i])
					res = false;
		
		return res;
	}


	public void SetPersonBar ()
	{
		StartCoroutine (DoSetPersonBar());
	}

	/// <summary>
	/// Reads the "MagicTable" entries Person0..2 and Artifact0..2; 0 hides that slot, and any other
	/// value n picks atlas frame n - 1 for a person and 33 + n - 1 for an artifact.
	/// </summary>
	public IEnumerator DoSetPersonBar ()
	{
		if (iHide)
			yield break;

		while (iSetPersonBar)
		{
			if (endTimeGameOver)
				yield break;
			yield return new  WaitForSeconds (0.03f);
		}
		
		if (iHide)
			yield break;
		iSetPersonBar = true;

		// Falls back to level 1 and Arcade when these values are not registered.
		int hLevel = 0;
		if (GlSingleton.I ().Cont ("LevelNumber"))
			hLevel = GlSingleton.I ().GetInt ("LevelNumber");
		else
			hLevel = 1;

		string gameType = null;
		if (GlSingleton.I ().Cont ("GameType"))
			gameType = GlSingleton.I ().GetString ("GameType");
		else
			gameType = "Arcade";

		int i;
		if (GlSingleton.I ().Cont ("MagicTable"))
		{
			Hashtable mgdict = GlSingleton.I ().GetHashtable ("MagicTable");
			
			if (mgdict != null)
			{
				MagicPick mPick = null;
				int cnt = 0;
				int markChanged = 0;
				bool needfadein = false;
				for (i = 0; i < 3; i++)
				{
					if (mgdict.Contains ("Person" + i))
					{
						markChanged = (int)(mgdict[("Person" + i)]);
						if (markChanged == 0)
						{
							persons[i].active = false;
						}
						else
						{
							markChanged -= 1;
							(GlSingleton.I ().Get ("GraphicUtils") as GraphicUtils).SetSpriteAtlas (persons[i], 8, 8, markChanged, false);

							if (!persons[i].active)
								needfadein = true;
							
							persons[i].active = true;
							iTween.stopType (persons[i], "fade");
							
							yield return null;
							
							if (needfadein)
							{
								needfadein = false;
								GlSingleton.I().SetAlpha (persons[i], 0f);

								iTween.fadeTo (persons[i],new Hashtable{{"time", 0.5f},
									{"includeChildren", false}, {"alpha", 1f}});
							}
						}
					}

					if (mgdict.Contains ("Artifact" + i))
					{
						cnt = (int)(mgdict[("Artifact" + i)]);
						if (cnt == 0)
						{
							// An artifact count of 0 reactivates the object just long enough to
							// destroy its MagicPick, then hides it.
							mdborders[i].active = false;
							mds [i].active = true;
							mPick = (MagicPick)(mds[i].GetComponent ("MagicPick"));
							if (mPick)
								yield return mPick.StartCoroutine_Auto (mPick.Destruct());

							mds[i].active = false;
						}
						else
						{
							cnt = cnt - 1;
							(GlSingleton.I ().Get ("GraphicUtils") as GraphicUtils).SetSpriteAtlas (mds[i],
								8, 8, 33 + cnt, false);
							
							if (!mdborders[i].active)
								needfadein = true;
							
							mdborders[i].active = true;
							mds[i].active = true;
							// Any old MagicPick is destroyed before a new one with the current
							// artifact type is added at the end of this branch.
							mPick = (MagicPick)(mds[i].GetComponent ("MagicPick"));
							if (mPick)
								yield return mPick.StartCoroutine_Auto (mPick.Destruct());

							iTween.stopType (mdborders[i], "fade");
							iTween.stopType (mds[i], "fade");
							
							yield return null;
							
							if (needfadein)
							{
								needfadein = false;
								GlSingleton.I().SetAlpha (mdborders[i], 0f);
								GlSingleton.I().SetAlpha (mds[i], 0f);
		
								iTween.fadeTo (mdborders[i],new Hashtable{{"time", 0.5f},
									{"includeChildren", false}, {"alpha", 1f}});
								iTween.fadeTo (mds[i],new Hashtable{{"time", 0.5f},
									{"includeChildren", false}, {"alpha", 1f}});
							}
							
							mPick = (MagicPick)(mds[i].AddComponent ("MagicPick"));
							mPick.artType = cnt;
						}
					}
				}
			}
		}
		else
		{
			// Without a MagicTable all person and artifact slots are hidden.
			for (i = 0; i < 3; i++)
			{
				persons [i].active = false;
				mds [i].active = false;
				mdborders [i].active = false;
			}
		}
	
		iSetPersonBar = false;
	}


	/// <summary>
	/// Maps a time percentage to a state: 40 or less gives 3, above 40 up to 60 gives 2, above 60
	/// gives 1, so 50 gives 2.
	/// </summary>
	public int GetState (float val)
	{
		if (!(40 < val))
			return 3;
		if (!(60 < val))
			return 2;
		return 1;
	}
	
	/// <summary>
	/// Message payloads arrive as object and are converted to float; updates are ignored while the
	/// console is hidden.
	/// </summary>
	public void SetTime (object leveltime)
	{
		if (!iHide)
			SetTimeBar (Convert.ToSingle (leveltime));
	}
	
	public void SetTimeBar(float percent)
	{
		// Only the upper end is clamped; values below 0 are used as they come.
		if (100f < percent)
			percent = 100f;
			
		int val;
		// The main person uses frame 32 in Story while the crow is enabled, and otherwise 28 plus
		// the state, for example 50 percent gives frame 30.
		if (GlSingleton.I().Cont ("GameType") && GlSingleton.I ().GetString ("GameType") == "Story" && crowenabled)
			val = 32;
		else
			val = 28 + GetState (percent);
		
		if (mainperson.active)
			(GlSingleton.I ().Get ("GraphicUtils") as GraphicUtils).SetSpriteAtlas (mainperson, 8, 8, val, false);

		// Scrolls the bar texture by up to timeBarScale, for example 50 percent gives the base
		// offset minus 0.15.
		float offset = timeBarTextureOffset - timeBarScale * percent / 100f;
		Vector2 textureOffset = timeBar.renderer.material.mainTextureOffset;
		textureOffset.x = offset;
		timeBar.renderer.material.mainTextureOffset = textureOffset;

		// Zero percent resets the low-time state and skips the alarm checks, which is how SetCrow
		// refreshes the sprite.
		if (percent == 0f)
		{
			oldlowt = 0;
			return;
		}

		int lowt = CheckLowTime();

		if (lowt == 1)
		{
			// On entering the low-time state, music is faded down to 70 percent of the effect
			// volume if it is louder, for example effects at 1.0 give 0.7.
			if (oldlowt != lowt)
			{
				float sndMusic = GlSingleton.I ().GetConfigFloat ("SndMusic");
				float sndEffect = GlSingleton.I ().GetConfigFloat ("SndEffect");
				float music = sndEffect * 0.7f;
				if (sndMusic > music)
				{
					BackgroundMusicPlayer bgPlayer =
						(BackgroundMusicPlayer)(GlSingleton.I ().Get ("BackgroundMusicPlayer"));
					bgPlayer.StartCoroutine_Auto (bgPlayer.FadeInOut (bgPlayer.gameObject.audio, music));
				}
				
				lowTimeTickDelay = lowTimeTickStart;
				// Backdating the last tick by the full delay makes the first LowTimeTick fire at
				// once.
				oldlowtick = Time.time - lowTimeTickDelay;
			}
			
			Msg.Call ("LowTimeTick");
		}
		else if (lowt == 2)
		{
			Msg.Call ("EndTimeGameOver");
		}

		oldlowt = lowt;
	}

	/// <summary>
	/// Low time applies only when the player's difficulty for the current game type is "Action"; it
	/// returns 2 when no level time is left, 1 when under lowTimeTickLength seconds are left, and 0
	/// otherwise.
	/// </summary>
	public int CheckLowTime ()
	{
		if (!GlSingleton.I().Cont ("GameType"))
			return 0;
		if (GlSingleton.I().GetString ("GameType") == string.Empty)
			return 0;
		if (GlSingleton.I().Player().GetDifficulty (
			GlSingleton.I().GetString ("GameType")) != "Action")
			return 0;

		int levtime = GlSingleton.I ().GetInt ("LevelTime");
		
		float time2 = levtime - (GlSingleton.I ().Get ("TimeManager") as TimeManager).gametime;
		if (0 >= time2)
			return 2;
		
		if (time2 < lowTimeTickLength)
			return 1;
		
		return 0;
	}

	public void LowTimeParticles ()
	{
		float percent = (GlSingleton.I ().Get ("TimeManager") as TimeManager).GetTimePercent();

		float radius = 0.6f;
		// Places the flash on a circle of radius 0.6 around the time bar, starting at the top and
		// going anticlockwise with the time percent, for example 25 percent gives 180 degrees, to
		// the left of the bar.
		float angle = percent * 360 * 0.01f + 90;

		Vector3 pos1 = GlSingleton.I ().GetGO ("TimeBar").transform.position;
		Vector3 pos2 = new Vector3 (radius * Mathf.Cos(angle * Mathf.Deg2Rad) + pos1.x,
			radius * Mathf.Sin(angle * Mathf.Deg2Rad) + pos1.y, pos1.z - 1.5f);

		GameObject go = (GameObject)(Instantiate (particlesFlashDPrefab, pos2, Quaternion.identity));
	}

	public void LowTimeTick ()
	{
		DoLowTimeTick ();
	}
	
	/// <summary>
	/// Called every low-time frame, but only plays the alarm, pulses the coin and spawns particles
	/// once the current delay has passed; each tick shortens the next delay.
	/// </summary>
	public void DoLowTimeTick ()
	{
		float tm = Time.time;
		if (tm - oldlowtick >= lowTimeTickDelay)
		{
			(GlSingleton.I().Get ("SoundUtils") as SoundUtils).PlaySound (null, "TimeAlarmSound");
			Msg.Call ("CoinPulse");
			LowTimeParticles (); 
			
			lowTimeTickDelay -= lowTimeTickDecrease;
			if (lowTimeTickDelay < 0.1f)
				lowTimeTickDelay = 0.1f;
				
			oldlowtick = tm;
		}
	}

	/// <summary>
	/// Ignores its argument and shows the stored total for the current game type, read from the key
	/// "TotalScore" plus the game type name.
	/// </summary>
	public void AddScore (object val)
	{
		int score = GlSingleton.I().GetInt ("TotalScore" + GlSingleton.I().GetString ("GameType"));
		GlSingleton.I().SetText (textScore, Convert.ToString (score));
	}
	
	/// <summary>
	/// In Story the main person pops in by scaling from 0.01 back to its cached scale over 0.5
	/// seconds; the crow flag then sets frame 32 through SetTimeBar(0).
	/// </summary>
	public void SetCrow ()
	{
		if (GlSingleton.I ().GetString ("GameType") == "Story")
		{
			mainperson.transform.localScale = Vector3.one * 0.01f;
			iTween.scaleTo (mainperson,new Hashtable{{"time",0.5f},{"scale",mainpersonScale}});
			mainperson.active = true;
		}
		
		crowenabled = true;
		SetTimeBar (0f);
	}

	/// <summary>
	/// Leaves a copy of the main person in the same place, slightly lower in z, and lets it drop
	/// for 4 seconds without quaking while the original is hidden.
	/// </summary>
	public void DropCrow ()
	{
		crowenabled = false;
		GameObject tmcore = (GameObject)(Instantiate (mainperson));
		tmcore.transform.parent = mainperson.transform.parent;
		tmcore.transform.position = mainperson.transform.position;
		tmcore.transform.rotation = mainperson.transform.rotation;
			
		float zpos = tmcore.transform.position.z - 0.1f;
		Vector3 tmpos = tmcore.transform.position;
		tmpos.z = zpos;
		tmcore.transform.position = tmpos;

		mainperson.active = false;

		(GlSingleton.I().Get ("SoundUtils") as SoundUtils).PlaySound (tmcore,
			"LevelTaskCompletedSound");

		QuakeAndDrop qad = (QuakeAndDrop)(tmcore.AddComponent ("QuakeAndDrop"));
		qad.quake = false;
		qad.droptime = 4f;
	}

	public void Main ()
	{
	}
}
