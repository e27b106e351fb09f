/////////////////////////////////////////////////////////////////////////////
/// This script implements play tips module
/////////////////////////////////////////////////////////////////////////////
using UnityEngine;
using System.Collections;
using System;

using Boo.Lang;

/// <summary>
/// Runs the in-game tip window: it answers the ShowTips, ShowTipsWait, HideTips and ForcedHide
/// messages, looks up each tip's layout in the shared "Tips" table, and builds the window from an
/// arrow, a dark fade plane with a hole, a character portrait, a picture and text. Start must run
/// first, because it finds and re-parents the scene objects that every other method uses. Showing
/// runs DoShowTips, then TuneTips, then YieldCloseTips, which pauses game time and leaves the OK
/// and click buttons locked until the animations finish. DoHideTips reverses the animations and
/// then chains to the next tip or to another game step. The shared "ShowingTips" flag in
/// GlSingleton records whether a tip is on screen.
/// </summary>
[Serializable]
public class ConfigTips : MonoBehaviour
{
	public GameObject arrow;
	public GameObject artifact;
	/// <summary>
	/// Filled in Start from child objects whose names begin with a two-digit index, and read by
	/// TunePers through slots 0 to 11.
	/// </summary>
	public GameObject[] persons;
	public GameObject tipsfadeplane;
	public GameObject tipsholeplane;
	public GameObject imageHint;
	public GameObject borderbtnok;
	
	public GameObject btnok;


	/// <summary>
	/// Captured in Start so that TuneArrow can reset to it before rotating; without the reset, the
	/// angles of successive tips would add up.
	/// </summary>
	public Quaternion arrowStartRotation;
	/// <summary>
	/// Holds the piece sprite cloned for tips whose sprite code is 900 or more; it is destroyed
	/// before any other picture is shown.
	/// </summary>
	public GameObject sp;
	
	public GameObject textTips;
	
	/// <summary>
	/// The text box size, passed with textMaxSize to GlSingleton.SetText for the tip text.
	/// </summary>
	public Vector2	textBounds = new Vector2(3.545718f, 1.191239f);

	public Vector3	startPos;
	public Vector3	startScale;
	/// <summary>
	/// Holds one entry per tip, read at index tipsnum - 1. A value below 900 is a frame in an
	/// artifact atlas. A value of 900 or more selects a piece sprite whose number is the value
	/// minus 900, so tip 10 gives 913, which is piece 13.
	/// </summary>
	public int[] tipsSprite =	new int[] {72, 73, 74, 75, 76, 77, 78, 79, 80, 913, 81, 82, 83, 84, 85, 86, 87, 88, 89, 916, 90,
															91, 92, 93, 94, 95, 96, 914, 97, 98, 99, 100, 101, 102, 103, 104, 915, 105, 106, 107, 108, 109, 110, 111, 112, 113, 
															910, 114, 115, 116, 117, 118, 119, 120, 121, 122, 912, 123, 124, 125, 126, 127, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10,
															11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30, 31, 32, 33, 34, 35, 36, 37, 38, 39,
															40, 41, 42, 43, 44, 45, 46, 47, 48, 49, 50, 51, 52, 53, 54, 55, 56, 57, 58, 55, 55, 55, 55, 55, 55, 55, 55, 55 };


	public float	textMaxSize = 0.194f;
	
	/// <summary>
	/// Both buttons get butbusy = true while a tip is animating and false in YieldCloseTips, so
	/// clicks are ignored until the tip is fully shown.
	/// </summary>
	public Button_DoneTips      bdt;
	public Button_ClickTips 	bct;

	/** Vertical offset of arrow from window by arrow line */
	public float 	arrowOffset = 1.0f;

	/** There is supposed tips number (ID) while game progress saving */
	public int 	tipsnumForSave = 0;

	/// <summary>
	/// showtime is the length of every show tween and of the wait in TuneTips; hidetime is the
	/// length of the hide tweens and of the wait in DoHideTips.
	/// </summary>
	public float	showtime = 1.0f;
	public float	hidetime = 0.5f;
	
	Camera cam;
	Vector3 mousepos;
	/// <summary>
	/// Set back to false only when SaveTips finishes.
	/// </summary>
	bool inSave = false;
	bool inMoveWindow = false;
	bool inMoveHole = false;
	
	/// <summary>
	/// Stores the arrow angle of the last tip shown.
	/// </summary>
	float arrang = 0.0f;


	/// <summary>
	/// Each listener added here is removed in OnDisable under the same message name and handler
	/// method.
	/// </summary>
	public void OnEnable()
	{
		Msg.AddListener("ShowTips", new MsgDelegate1(ShowTips));
		Msg.AddListener("HideTips", new MsgDelegate1(HideTips));
		Msg.AddListener("ForcedHide", new MsgDelegate(ForcedHide));
		Msg.AddListener("ShowTipsWait", new MsgDelegate2(ShowTipsWait));
	}

	public void OnDisable()
	{
		Msg.RemoveListener("ShowTips", new MsgDelegate1(ShowTips));
		Msg.RemoveListener("HideTips", new MsgDelegate1(HideTips));
		Msg.RemoveListener("ForcedHide", new MsgDelegate(ForcedHide));
		Msg.RemoveListener("ShowTipsWait", new MsgDelegate2(ShowTipsWait));
	}


	public void Start()
	{
		// Make window go first
		float z = gameObject.transform.position.z + 10;
		Vector3 pos = gameObject.transform.position;
		pos.z = z;
		gameObject.transform.position = pos;
		
		// Get start position of window
		startPos = gameObject.transform.localPosition;
		startScale = gameObject.transform.localScale;
		
		
		// Cached from the global registry.
		cam = (Camera) GlSingleton.I().Get("Camera");		
		
		imageHint = GameObject.Find("M_Tips/Group01/ImageHint");
		imageHint.active = false;
		
		borderbtnok = GameObject.Find("M_Tips/Group01/Border_Button_Ok");
		Button_MouseOverEx bmo = (Button_MouseOverEx) borderbtnok.AddComponent("Button_MouseOverEx");
		bmo.scaleObjects.Add(borderbtnok);
		btnok = GameObject.Find("M_Tips/Group01/Button_Ok");
		bmo.scaleObjects.Add(btnok);
		
		bdt = borderbtnok.AddComponent("Button_DoneTips") as Button_DoneTips;
		bdt.butbusy = true;
		
		artifact = GameObject.Find("M_Tips/Group01/Artifact");
				
		// Holds twelve slots; a child whose name starts with "11" fills the last one.
		persons = new GameObject[12];

		Transform[] trns = gameObject.GetComponentsInChildren<Transform>();
		string objname = null;
		String indstring = null;
		int ind = 0;
		foreach (Transform tr in trns)
		{
			objname = tr.gameObject.name;
			// Only children whose names begin with '0' or '1' count as portraits, and their first
			// two characters must parse as a number. For example, "07Hero" goes into persons[7]. A
			// name such as "1a" would make Convert.ToInt32 throw.
			if (objname.StartsWith("0") || objname.StartsWith("1"))
			{
				indstring = objname.Substring(0, 2);
				ind = Convert.ToInt32(indstring);
				persons[ind] = tr.gameObject;
			}
				
			
		}

		textTips = GameObject.Find("MenuTips/TextTips");
		
		// The fade plane is renamed and moved under the Menu object, so later lookups by its old
		// path would fail.
		tipsfadeplane = GameObject.Find("M_Tips/BlackPlane");
		tipsfadeplane.name = "TipsFadePlane";
		tipsfadeplane.transform.parent = GlSingleton.I().GetGO("Menu").transform;

		// The hole plane becomes a child of the fade plane, so it moves and scales with it. The
		// mesh colliders let the planes take mouse clicks.
		tipsholeplane = GameObject.Find("MenuTips/HolePlane");
		tipsholeplane.name = "TipsHolePlane";
		tipsholeplane.transform.parent = tipsfadeplane.transform;			
		tipsholeplane.AddComponent ("MeshCollider");
		tipsfadeplane.AddComponent ("MeshCollider");
		
		// The click handler sits on the fade plane and starts out busy.
		bct = (Button_ClickTips) tipsfadeplane.AddComponent("Button_ClickTips");
		bct.butbusy = true;

		// Hides the fade plane and all its children, including the hole plane, until a tip is
		// shown.
		tipsfadeplane.SetActiveRecursively (false);
		
		// The arrow becomes a sibling of the fade plane and starts hidden.
		arrow = GameObject.Find("M_Tips/Arrow");
		arrow.transform.parent = tipsfadeplane.transform.parent;
		arrowStartRotation = arrow.transform.rotation;
		arrow.active = false;
		
	}




	/// <summary>
	/// Hides the tip at once, without tweens, and clears the saved tip number. Unlike DoHideTips,
	/// it does not send TimeStart.
	/// </summary>
	public void ForcedHide()
	{
		// Cont guards against the flag not having been registered yet.
		if (GlSingleton.I().Cont("ShowingTips") && GlSingleton.I().GetBoolean("ShowingTips"))
		{
			tipsnumForSave = 0;

			tipsfadeplane.SetActiveRecursively (false);
			arrow.active = false;
			gameObject.transform.localPosition = startPos;
			
			GlSingleton.I().ReReg("ShowingTips", false);
		}
	}
	

	/// <summary>
	/// Sets the arrow's local x and y and keeps its z. The rotation is applied in world space on
	/// top of the stored start rotation.
	/// </summary>
	public void TuneArrow(float arrowAngle, Vector2 arrowPos)
	{
		arrow.transform.rotation = arrowStartRotation;
		
		Vector3 alp = arrow.transform.localPosition;
		alp.x = arrowPos.x;
		alp.y = arrowPos.y;
		arrow.transform.localPosition = alp;
		
		arrow.transform.Rotate(0, 0, arrowAngle, Space.World);
	}

	/// <summary>
	/// Mode 1 centres the fade plane's hole on the arrow at scale 20. Mode 2 puts it at the fixed
	/// local spot (14, 10) at scale 5.08. Mode 3 works like mode 1 but hides the OK button, so the
	/// tip has to be closed by clicking. Any other value leaves the plane and the button as they
	/// are.
	/// </summary>
	public void TuneFadeAndOk(Vector3 pos, int ok)
	{
		int hltype = ok;
		
		if (hltype == 1)
		{
			Vector3 fp = tipsfadeplane.transform.position;
			fp.x = pos.x;
			fp.y = pos.y;
			tipsfadeplane.transform.position = fp;
			tipsfadeplane.transform.localScale = Vector3.one * 20.0f;
			
			btnok.active = true;			
			borderbtnok.active = true;
		}
		else if (hltype == 2)
		{
			Vector3 flp = tipsfadeplane.transform.localPosition;
			flp.x = 14;
			flp.y = 10;
			tipsfadeplane.transform.localPosition = flp;

			tipsfadeplane.transform.localScale = Vector3.one * 5.08f;

			btnok.active = true;			
			borderbtnok.active = true;
		}
		else if (hltype == 3)
		{
			Vector3 fp = tipsfadeplane.transform.position;
			fp.x = pos.x;
			fp.y = pos.y;
			tipsfadeplane.transform.position = fp;
			tipsfadeplane.transform.localScale = Vector3.one * 20.0f;
			
			btnok.active = false;			
			borderbtnok.active = false;
		}
	}

	/// <summary>
	/// Moves the object back against the direction it points by offs, then gives it a new Jumping
	/// component that moves along that direction. For example, with ang 0 and offs 1.7, x drops by
	/// 1.7 and dir becomes (1, 0, 0). Only the exact angles 0, 90, 180 and 270 move the object; any
	/// other angle leaves its position alone and dir at zero.
	/// </summary>
	public void ArrowShift (GameObject obj, float ang, float offs)
	{
		Vector3 dir = Vector3.zero;
		
		if (ang == 0.0f)
		{
			Vector3 op = obj.transform.position;
			op.x = op.x - offs;
			obj.transform.position = op;
			dir.x = 1;
		}
		else if (ang == 90)
		{
			Vector3 op = obj.transform.position;
			op.y = op.y - offs;
			obj.transform.position = op;
			dir.y = 1;
		}
		else if (ang == 180)
		{
			Vector3 op = obj.transform.position;
			op.x = op.x + offs;
			obj.transform.position = op;
			dir.x = -1;
		}
		else if (ang == 270)
		{
			Vector3 op = obj.transform.position;
			op.y = op.y + offs;
			obj.transform.position = op;
			dir.y = -1;
		}
		
		// Destroys any earlier Jumping component so that its direction does not carry over to this
		// tip.
		Jumping jj = (Jumping) obj.GetComponent("Jumping");
		if (jj) Destroy (jj);
		jj = (Jumping) obj.AddComponent("Jumping");
		
		jj.dir = dir;
	}

	/// <summary>
	/// Turns on only the portrait at index persnum - 1, so persnum 3 shows persons[2]. A persnum of
	/// 0 hides every portrait.
	/// </summary>
	public void TunePers(int persnum)
	{
		for (int i = 0; i < 12 ; i++)
		{
			if (i == persnum - 1)
				persons[i].active = true;
			else
				persons[i].active = false;
		}
	}

	public void TunePict(int tipsnum)
	{
		Material a = (Material)Resources.Load("Element/Materials/m_tex003");
		
		// tipsnum is 1-based, so tip 1 reads tipsSprite[0].
		int spriteNum = tipsSprite[tipsnum - 1];
		TipsQuake ttps;
		
		// Piece sprites replace both the artifact and the hint image. The clone takes the
		// artifact's place, 0.1 lower and at a quarter scale.
		if (spriteNum >= 900)
		{
			artifact.active = false;
			imageHint.active = false;
			
			spriteNum -= 900;
			
			if (sp) Destroy (sp);
			sp = (GameObject) Instantiate( GlSingleton.I().GetGA().GetLayer("Pieces").GetDictElement(spriteNum).elsprite );
			
			sp.transform.parent = artifact.transform.parent;
			
			sp.transform.localPosition = artifact.transform.localPosition;
			Vector3 slp = sp.transform.localPosition;
			slp.y = slp.y - 0.1f;
			sp.transform.localPosition = slp;
			
			sp.transform.localScale = Vector3.one * 0.25f;
		}
		else
		{
			if (sp) Destroy (sp);

			ttps = null;
			
			// Tip 6 shows the hint image instead of an artifact.
			if (tipsnum == 6)
			{
				artifact.active = false;
				ttps = (TipsQuake) imageHint.GetComponent("TipsQuake");
				if (!ttps) ttps = (TipsQuake) imageHint.AddComponent("TipsQuake");
				imageHint.active = true;
			}
			else if (tipsnum == 123 || tipsnum == 118)
			{
				// Tips 118 and 123 ignore the table and use frame 31 of an 8-by-8 atlas.
				artifact.renderer.material = (Material) GlSingleton.I().Get("m_tex003Material");
		
				GraphicUtils gu = (GraphicUtils) GlSingleton.I().Get("GraphicUtils");
				gu.SetSpriteAtlas(artifact, 8, 8, 31, false);
				
				imageHint.active = false;
				ttps = (TipsQuake) artifact.GetComponent("TipsQuake");
				if (!ttps) ttps = (TipsQuake) artifact.AddComponent("TipsQuake");
				artifact.active = true;
			}
			else if (tipsnum < 63)
			{
				// Tips 1 to 62 index an 8-by-16 atlas, which has frames 0 to 127; for example, tip
				// 62 reads 127.
				artifact.renderer.material = (Material) GlSingleton.I().Get("ArtifactMaterial");
				
				GraphicUtils gu = (GraphicUtils) GlSingleton.I().Get("GraphicUtils");
				gu.SetSpriteAtlas(artifact, 8, 16, spriteNum, false);
				
				imageHint.active = false;
				ttps = (TipsQuake) artifact.GetComponent("TipsQuake");
				if (!ttps) ttps = (TipsQuake) artifact.AddComponent("TipsQuake");
				artifact.active = true;				
			}
			else
			{
				// From tip 63 on, the table starts again at 0 in an 8-by-8 atlas; for example, tip
				// 63 reads frame 0.
				artifact.renderer.material = (Material) GlSingleton.I().Get("Artifact2Material");

				GraphicUtils gu = (GraphicUtils) GlSingleton.I().Get("GraphicUtils");		
				gu.SetSpriteAtlas(artifact, 8, 8, spriteNum, false);
				
				imageHint.active = false;
				ttps = (TipsQuake) artifact.GetComponent("TipsQuake");
				if (!ttps) ttps = (TipsQuake) artifact.AddComponent("TipsQuake");
				artifact.active = true;				
			}		
		}
	}
	
	/// <summary>
	/// Sets the text only when the loaded "Texts" table has a "Tips" sub-table keyed by the tip
	/// number as a string. Otherwise the previous text stays.
	/// </summary>
	public void TuneText(int tipsnum)
	{
		if (GlSingleton.I().Cont("Texts"))
		{
			// Hash of loaded strings
			Hashtable texs = GlSingleton.I().GetHashtable("Texts");

			// Hash of tips texts
			if (texs.Contains("Tips"))
			{
				Hashtable hash = (Hashtable) texs["Tips"];
				// The keys are decimal strings, such as "12" for tip 12.
				string snum = Convert.ToString(tipsnum);
		
				if (hash.Contains(snum))
				{
					string sTip = (string) hash[snum];
					GlSingleton.I().SetText(textTips, sTip, textBounds, textMaxSize);
				}
			}
		}
	}


	// Show tips
	public void AnimateTips (Vector2 pos)
	{
		// Try to tune
		gameObject.transform.localScale = Vector3.one * 0.01f;
		
		// Places the window while it is almost invisibly small, so it grows in place up to the
		// scale captured in Start.
		Vector3 glp = gameObject.transform.localPosition;
		glp.x = pos.x;
		glp.y = pos.y;
		gameObject.transform.localPosition = glp;
		
		iTween.scaleTo(gameObject, new Boo.Lang.Hash{{"time",showtime},{"scale",startScale},});
	}


	// Show fade and arrow
	public void AnimateFadeAndArrow(int ok)
	{
		// The arrow is turned on fully transparent so that it can fade in along with the fade
		// plane.
		GlSingleton.I().SetAlpha(arrow, 0.0f);
		arrow.active = true;
		
		iTween.fadeTo(tipsfadeplane, new Boo.Lang.Hash{{"time",showtime},{"alpha",1.0f},});

		int hltype = ok;
		
		if (hltype == 1)
		{
			iTween.fadeTo(arrow, new Boo.Lang.Hash{{"time",showtime},{"alpha",1.0f},});
			iTween.scaleTo(tipsfadeplane, new Boo.Lang.Hash{{"time",showtime},{"scale",Vector3.one * 2.54f},});
		}
		else if (hltype == 2)
		{
			// Mode 2 fades in only the fade plane; the arrow stays at alpha 0 and the plane keeps
			// the scale set by TuneFadeAndOk.
			return;
		}
		else if (hltype == 3)
		{
			iTween.fadeTo(arrow, new Boo.Lang.Hash{{"time",showtime},{"alpha",1.0f},});
			iTween.scaleTo(tipsfadeplane, new Boo.Lang.Hash{{"time",showtime},{"scale",Vector3.one * 2.54f},});
		}
		else if (hltype == 4)
		{
			iTween.fadeTo(arrow, new Boo.Lang.Hash{{"time",showtime},{"alpha",1.0f},});
			iTween.scaleTo(tipsfadeplane, new Boo.Lang.Hash{{"time",showtime},{"scale",Vector3.one * 5.08f},});
		}
		else if (hltype == 5)
		{
			iTween.fadeTo(arrow, new Boo.Lang.Hash{{"time",showtime},{"alpha",1.0f},});
			iTween.scaleTo(tipsfadeplane, new Boo.Lang.Hash{{"time",showtime},{"scale",Vector3.one * 3.6f},});
		}
		else if (hltype == 6)
		{
			iTween.fadeTo(arrow, new Boo.Lang.Hash{{"time",showtime},{"alpha",1.0f},});
			iTween.scaleTo(tipsfadeplane, new Boo.Lang.Hash{{"time",showtime},{"scale",Vector3.one * 3.2f},});
		}
	}
	
	// Tune and show tips
	public IEnumerator TuneTips (Vector2 pos, int persnum, int tipsnum, float arrowAngle, Vector2 arrowPos, int ok, bool required)
	{
		// Tune arrow
		TuneArrow(arrowAngle, arrowPos);
		
		// Tune tipsfadeplane and okbutton
		TuneFadeAndOk(arrow.transform.position, ok);


		// Tips 4, 119 and 121 use their own arrow offsets, and below they use their own fade
		// modes, 4, 5 and 6, instead of their table "ok" value. The arrow must already be placed
		// when TuneFadeAndOk runs, because that method reads the arrow's position before this
		// shift.
		if (tipsnum == 4)
			ArrowShift (arrow, arrowAngle, 1.7f);
		else if (tipsnum == 119)
			ArrowShift (arrow, arrowAngle, 1.3f);
		else if (tipsnum == 121)
			ArrowShift (arrow, arrowAngle, 1.15f);
		else
			ArrowShift (arrow, arrowAngle, arrowOffset);
		
		// Tune person
		TunePers(persnum);
		
		// Tune picture
		TunePict(tipsnum);
		
		// Tune text
		TuneText(tipsnum);
			
		AnimateTips(pos);

		if (tipsnum == 4)
		{
			AnimateFadeAndArrow (4);
		}
		else if (tipsnum == 119)
		{
			AnimateFadeAndArrow (5);
		}
		else if (tipsnum == 121)
		{
			AnimateFadeAndArrow (6);
		}
		else
			AnimateFadeAndArrow (ok);

		// Time of showing tips
		yield return new WaitForSeconds(showtime);

		// The buttons learn the tip number only after the show animation, and they stay busy for
		// another 0.5 seconds in YieldCloseTips.
		if (bdt) bdt.tipsnum = tipsnum;
		if (bct) bct.tipsnum = tipsnum;
		StartCoroutine (YieldCloseTips (ok, tipsnum));
	}	
	
	
	/// <summary>
	/// After a short delay it unlocks both buttons. For mode 3 it also removes the hole plane, so
	/// the whole fade plane takes the closing click.
	/// </summary>
	public IEnumerator YieldCloseTips(int ok, int num)
	{
		// Time of showing tips
		yield return new WaitForSeconds(0.5f);
		
		if (bdt) bdt.butbusy = false;
		if (bct) bct.butbusy = false;
		if (ok == 3) tipsholeplane.active = false;

		if (Stat.isLog) Debug.Log ("End showing tips " + num);
	}
	
	
	/// <summary>
	/// num must be a boxed int; otherwise the cast throws.
	/// </summary>
	public void ShowTips(object num)
	{
		StartCoroutine(DoShowTips((int)num, 0.0f));
	}

	
	/// <summary>
	/// Turns the fade plane on while it is still transparent, at the mode-2 spot and scale, before
	/// any delay, so the screen already takes clicks during the wait.
	/// </summary>
	public void SetClickPlane()
	{
		// Show fade window
		GlSingleton.I().SetAlpha(tipsfadeplane, 0.0f);				
		tipsfadeplane.SetActiveRecursively (true);

		Vector3 flp = tipsfadeplane.transform.localPosition;
		flp.x = 14;
		flp.y = 10;
		tipsfadeplane.transform.localPosition = flp;
		
		tipsfadeplane.transform.localScale = Vector3.one * 5.08f;
	}

	// Show tips. Start from it always
	public IEnumerator DoShowTips(int num, float waittm)
	{
		// Wait while menu is changed
		MenuManager mman = (MenuManager) GlSingleton.I().Get("MenuManager");
				
		// Polls every 10 ms while the abort or help dialog is open; a game-over dialog or the main
		// menu cancels the tip.
		while (mman.CheckActiveModal("MenuAbort") || mman.CheckActiveModal("MenuHelp"))
			yield return new WaitForSeconds(0.01f);
		
		if (mman.CheckActiveModal("MenuGameOver"))
			yield break;

		// While in mainmenu don't show tips
		if (mman.CheckActiveMain("MenuMain"))
			yield break;

		// The flag is set and time is stopped before the lookup, and before the check on whether
		// the tip should be shown at all.
		GlSingleton.I().ReReg("ShowingTips", true);
		
		if (Stat.isLog) Debug.Log ("Start showing tips " + num);

		Msg.Call("TimeStop");


		Hashtable hash = GlSingleton.I().GetHashtable("Tips");
	
		string snum = Convert.ToString(num);
			
		Hashtable dictTip = null;
		bool required = false;
		
		if (hash.Contains(snum))
		{
			dictTip = (Hashtable) hash[snum];
			
			// Entries are boxed values: "required" must be a bool, the positions and angle floats,
			// and "ok" an int, or the casts throw.
			required = (bool) dictTip["required"];
			
			// Show it
			if (required || GlSingleton.I().GetConfigBoolean("ShowTips"))
			{
				// Show fade window
				SetClickPlane ();

				// Only waits longer than about a millisecond take effect; ShowTips passes 0.
				if (waittm > 0.001f)
				{
					if (Stat.isLog) Debug.Log("... Tips " + snum + " with waiting start wait");
					yield return new WaitForSeconds(waittm);
					if (Stat.isLog) Debug.Log("... Tips " + snum + " with waiting stop wait");
				}

				// The buttons are locked again here, after the optional wait.
				bdt.butbusy = true;
				bct.butbusy = true;
							
				Vector2 pos = new Vector2(((float) dictTip["posx"]), ((float) dictTip["posy"]));

				int persnum = 0;
				// Tip 122 hides every portrait, and tips 118, 121 and 123 show the first. Every
				// other tip shows the portrait for the current level's episode.
				if (num == 122)
					persnum = 0;
				else
					if (num == 121 || num == 118 || num == 123)
						persnum = 1;
					else
						persnum = ((ConfigStory)GlSingleton.I().Get("ConfigStory")).EpisFromLevel(GlSingleton.I().GetInt("LevelNumber"));
				
				float arrowAngle = ((float) dictTip["arrowangle"]);
				arrang = arrowAngle;
				Vector2 arrowPos = new Vector2(((float) dictTip["arrowposx"]), ((float) dictTip["arrowposy"]));
				int ok = (int) dictTip["ok"];
				
				StartCoroutine(TuneTips(pos, persnum, num, arrowAngle, arrowPos, ok, required));
				
				// Records the tip on screen; DoHideTips and ForcedHide reset it to 0.
				tipsnumForSave = num;
			}
			else
			{
				// A tip that is not required and is turned off in the config is skipped, and game
				// time starts again.
				GlSingleton.I().ReReg("ShowingTips", false);
				Msg.Call("TimeStart");				
			}
		}
		else
		{
			Debug.LogError("Not found tips " + snum);
		}

		yield break;
	}



	/// <summary>
	/// Both arguments are boxed: an int tip number and a float delay in seconds.
	/// </summary>
	public void ShowTipsWait(object num, object tm)
	{
		StartCoroutine(DoShowTips((int)num, (float) tm));
	}

	public void HideTips(object num)
	{
		StartCoroutine(DoHideTips((int) num));
	}


	// Hide tips
	public IEnumerator DoHideTips(int num)
	{
		// Does nothing unless a tip is marked as showing.
		if (GlSingleton.I().GetBoolean("ShowingTips"))
		{
			
			if (Stat.isLog) Debug.Log ("Start hiding tips " + num);
			tipsnumForSave = 0;

			// Start hide of tips
			iTween.scaleTo(gameObject, new Boo.Lang.Hash{{"time",hidetime},{"scale",Vector3.one * 0.01f},});


			iTween.fadeTo(tipsfadeplane, new Boo.Lang.Hash{{"time",hidetime},{"alpha",0.0f},});
			iTween.fadeTo(arrow, new Boo.Lang.Hash{{"time",hidetime},{"alpha",0.0f},});

			// wait will be working in order to
			// hide tips compleletey
			yield return new WaitForSeconds(hidetime);

		
			arrow.active = false;
			tipsfadeplane.SetActiveRecursively (false);
			
			// Puts the window back at its start position, ready for the next AnimateTips.
			gameObject.transform.localPosition = startPos;
			
			// Show next tips, show ending, etc.
			if (num == 1)
			{
				// Tips 1, 2 and 5 chain straight on to 2, 3 and 6. The flag stays true and time
				// stays stopped, since DoShowTips sets both again.
				Msg.Call("ShowTips", 2);		
			}
			else if (num == 2)
			{
				Msg.Call("ShowTips", 3);		
			}
			else if (num == 5)
			{
				Msg.Call("ShowTips", 6);		
			}
			else if (num == 118)
			{
				// Tips 118, 121 and 123 clear the flag and hand off to other screens instead of
				// restarting time.
				GlSingleton.I().ReReg("ShowingTips", false);
				Msg.Call("ShowRelax");		
			}
			else if (num == 121)
			{
				GlSingleton.I().ReReg("ShowingTips", false);
				Msg.Call("HOEndStage");		
			}
			else if (num == 122)
			{
				// Tip 122 resets progress and closes the application.
				Msg.Call("InitGameProgress");
				if (Stat.isLog) Debug.Log ("End of survey. Quit");
				Application.Quit();
			}
			else if (num == 123)
			{
				GlSingleton.I().ReReg("ShowingTips", false);
				StartCoroutine(BackMainMenu());
			}
			else
			{
				// Any other tip ends normally: the flag is cleared and game time resumes.
				GlSingleton.I().ReReg("ShowingTips", false);				
				Msg.Call("TimeStart");
			}
			
			if (Stat.isLog) Debug.Log ("End hiding tips " + num);
		}
		
		yield break;
	}


	/// <summary>
	/// Opens the main menu and force-hides any tip. After one second, it hides the background only
	/// if the main menu is still the active main window.
	/// </summary>
	public IEnumerator BackMainMenu()
	{
		// Show MainMenu
		MenuManager mman = (MenuManager) GlSingleton.I().Get("MenuManager");
		mman.StartCoroutine (mman.ShowWindow("MenuMain"));
	
		Msg.Call ("ForcedHide");

		yield return new WaitForSeconds(1.0f);
		
		if (mman.CheckActiveMain("MenuMain"))
			((BackgroundManager) GlSingleton.I().Get("BackgroundManager")).HideBG();
	}



	// Save progress including tips
	public IEnumerator SaveTips(Hashtable hash)
	{
		// Writes the given table as Load/Tips.plist under the application path.
		string filePath  = FileUtils.GetAppPath();
		string path = filePath + "/Load/Tips.plist";

		// Yields on the LevelUtils coroutine, so the sound plays only after SavePlist completes.
		yield return ((LevelUtils) GlSingleton.I().Get("LevelUtils")).StartCoroutine (((LevelUtils) GlSingleton.I().Get("LevelUtils")).SavePlist(path, hash));	

		((SoundUtils) GlSingleton.I().Get("SoundUtils")).PlaySound( null, "EditSaveSound");
	
		inSave = false;
	}
	
	
	public void Main()
	{
	}
		
}
