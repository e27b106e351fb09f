/*
 * Runs the end-of-level result screen. Start finds the screen's objects by path, and the five
 * message handlers registered in OnEnable drive it. DoShowResult plays everything in order: it
 * shows the artifact (in Arcade mode a copy of the main person flies into the artifact slot), then
 * counts up time spent, time bonus, top collapse and level score, and finally shows the total
 * score. The time bonus turns leftover time into digit objects that fly to the bonus label, and
 * each one adds 200 to the stored total score. The shared flags endResult and checkDone make every
 * wait and count finish early, and onShowResult stops the sequence from starting twice.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using Boo.Lang;
using System.Collections;
using UnityScript.Lang;

[Serializable]
public class ConfigLResult : MonoBehaviour
{
	/// <summary>
	/// Value labels, paired by index with nameParams: time spent, time bonus, top collapse, level
	/// score, total score. Index 1 is also the target of the bonus digits.
	/// </summary>
	public GameObject[] textParams;

	public GameObject[] nameParams;

	/// <summary>
	/// Bonus digit objects. ShowTimeBonus fills it, and CollectTimeBonus and RevertTimeBonus use
	/// it.
	/// </summary>
	public UnityScript.Lang.Array partsTimeBonus;

	public GameObject artPlane;

	public GameObject artName;

	public GameObject timeName;

	public GameObject btn_relax;

	public GameObject stateObject;

	/// <summary>
	/// Counter aims to finish each count in about this many seconds, and each step's delay is
	/// clamped between minCounterDelay and maxCounterDelay.
	/// </summary>
	public float counterDelay;

	public float maxCounterDelay;

	public float minCounterDelay;

	public float paramDelay;

	/// <summary>
	/// When true, Counter jumps to its final value and the pauses between values are skipped. This
	/// class only ever resets it to false.
	/// </summary>
	public bool checkDone;

	/// <summary>
	/// Running bonus shown in the bonus label. It is reset to 0 for each showing and grows by 200
	/// per digit.
	/// </summary>
	public int timeBonusVal;

	public GameObject trailPrefab;

	public Vector3 artplanepos;

	public GameObject snowstar;

	private MenuManager mmanager;

	/// <summary>
	/// Re-entry guard. It stays true until the whole sequence ends.
	/// </summary>
	private bool onShowResult;

	/// <summary>
	/// Set while waiting for the artifact to land. DoArtifactLanding clears it.
	/// </summary>
	private bool onShowArtefact;

	/// <summary>
	/// Set by the EndResult message. Running coroutines poll it to skip waits and sounds and to
	/// finish tweens at once.
	/// </summary>
	private bool endResult;

	private GameObject btn_done;

	/// <summary>
	/// Cuts the Arcade flight short. It is reset before each showing and again after use.
	/// </summary>
	private bool doStopArtifact;

	public ConfigLResult()
	{
		partsTimeBonus = new UnityScript.Lang.Array();
		counterDelay = 1.5f;
		maxCounterDelay = 0.1f;
		minCounterDelay = 0.03f;
		paramDelay = 0.3f;
		checkDone = false;
		onShowResult = false;
		onShowArtefact = false;
		endResult = false;
		doStopArtifact = false;
	}

	public void OnEnable()
	{
		// OnDisable removes exactly these five handlers, so a disabled screen receives no
		// messages.
		Msg.AddListener("ShowResult", ShowResult);
		Msg.AddListener("EndResult", EndResult);
		Msg.AddListener("StopArtifact", StopArtifact);
		Msg.AddListener("ArtifactLanding", ArtifactLanding);
		Msg.AddListener("ArtifactParticlesDisable", ArtifactParticlesDisable);
	}

	public void OnDisable()
	{
		Msg.RemoveListener("StopArtifact", StopArtifact);
		Msg.RemoveListener("EndResult", EndResult);
		Msg.RemoveListener("ShowResult", ShowResult);
		Msg.RemoveListener("ArtifactLanding", ArtifactLanding);
		Msg.RemoveListener("ArtifactParticlesDisable", ArtifactParticlesDisable);
	}

	public void Start()
	{
		// Start must run before any message arrives, because the handlers use the objects it finds
		// here.
		mmanager = (MenuManager)((MenuManager)RuntimeServices.Coerce(GlSingleton.I().Get("MenuManager"), typeof(MenuManager)));
		btn_done = GameObject.Find("M_LResult/Border_ButtonCenter");
		Button_MouseOverEx button_MouseOverEx = (Button_MouseOverEx)((Button_MouseOverEx)btn_done.AddComponent("Button_MouseOverEx"));
		button_MouseOverEx.scaleObjects.Add(btn_done);
		button_MouseOverEx.scaleObjects.Add(GameObject.Find("M_LResult/Button_Done"));
		btn_relax = GameObject.Find("M_LResult/Button_Relax");
		GameObject relaxGalo = GameObject.Find("M_LResult/RelaxGalo");
		RotateY rotateY = (RotateY)((RotateY)relaxGalo.AddComponent("RotateY"));
		rotateY.angleRotate = 0.2f;
		GameObject relaxGalo2 = GameObject.Find("M_LResult/RelaxGalo2");
		rotateY = (RotateY)((RotateY)relaxGalo2.AddComponent("RotateY"));
		rotateY.angleRotate = 0.2f * -1;
		Button_OverRelax button_OverRelax = (Button_OverRelax)((Button_OverRelax)btn_relax.AddComponent("Button_OverRelax"));
		button_OverRelax.scaleObjects.Add(GameObject.Find("M_LResult/Button_RelaxActive"));
		button_OverRelax.scaleObjects.Add(relaxGalo);
		button_OverRelax.scaleObjects.Add(relaxGalo2);
		btn_relax.AddComponent("Button_Relax");
		artPlane = GameObject.Find("M_LResult/Artifact");
		// Moves the artifact's offset from this object into the menu manager's frame, shifts it by
		// (-0.245, 0.245, 0), and publishes it globally as ArtifactPlanePosition.
		artplanepos = (Vector3)(artPlane.transform.position - ((Component)this).gameObject.transform.position + ((Component)mmanager).transform.position + new Vector3(0.245f * -1, 0.245f, 0));
		GlSingleton.I().Reg("ArtifactPlanePosition", artplanepos);
		artName = GameObject.Find("M_LResult/Text_Artefact");
		timeName = GameObject.Find("M_LResult/Text_TimeAward");
		textParams = new GameObject[5];
		nameParams = new GameObject[5];
		textParams[0] = GameObject.Find("MenuLResult/TextTimeSpend");
		textParams[1] = GameObject.Find("MenuLResult/TextTimeBonus");
		textParams[2] = GameObject.Find("MenuLResult/TextTopCollapse");
		textParams[3] = GameObject.Find("MenuLResult/TextLevelScore");
		textParams[4] = GameObject.Find("MenuLResult/TextTotalScore");
		nameParams[0] = GameObject.Find("M_LResult/Text_TS");
		nameParams[1] = GameObject.Find("M_LResult/Text_TB");
		nameParams[2] = GameObject.Find("M_LResult/Text_TC");
		nameParams[3] = GameObject.Find("M_LResult/Text_LS");
		nameParams[4] = GameObject.Find("M_LResult/Text_TotS");
		trailPrefab = (GameObject)Resources.Load("Effect/Trail01_prefab");
		// The star effect sits on the artifact under the same parent, with its local z lowered by
		// 0.1.
		snowstar = (GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)Resources.Load("Effect/SnowStar5_prefab"));
		snowstar.transform.position = artPlane.transform.position;
		snowstar.transform.parent = artPlane.transform.parent;
		float starZ = snowstar.transform.localPosition.z - 0.1f;
		Vector3 localPosition = snowstar.transform.localPosition;
		localPosition.z = starZ;
		snowstar.transform.localPosition = localPosition;
		// Particles stay off until the result sequence turns them on.
		ArtifactParticlesDisable();
	}

	public void ArtifactParticlesDisable()
	{
		// Turning emit off stops new particles, and ClearParticles removes the ones already alive.
		snowstar.particleEmitter.emit = false;
		snowstar.particleEmitter.ClearParticles();
	}

	public void ArtifactParticlesEnable()
	{
		snowstar.particleEmitter.emit = true;
	}

	/// <summary>
	/// Empties all five value labels and hides their names, the artifact and both headings, so each
	/// showing starts blank.
	/// </summary>
	public void ClearParams()
	{
		for (int i = 0; i < 5; i++)
		{
			GlSingleton glSingleton = GlSingleton.I();
			GameObject[] paramTexts = textParams;
			glSingleton.SetText(paramTexts[RuntimeServices.NormalizeArrayIndex(paramTexts, i)], string.Empty);
			GameObject[] paramNames = nameParams;
			paramNames[RuntimeServices.NormalizeArrayIndex(paramNames, i)].active = false;
		}
		artPlane.active = false;
		artName.active = false;
		timeName.active = false;
	}

	/// <summary>
	/// Only raises the flag. The running coroutines react to it the next time they poll.
	/// </summary>
	public void EndResult()
	{
		if (!endResult)
		{
			endResult = true;
		}
	}

	public void ShowResult()
	{
		if (!onShowResult)
		{
			// Calls that arrive while a showing is running are ignored.
			StartCoroutine_Auto(DoShowResult());
		}
	}

	public IEnumerator DoShowResult()
	{
		onShowResult = true;
		endResult = false;
		// While the animation runs, the done button carries Button_DoneResult1. The
		// Button_DoneResult component is put back at the end. Both are bound to MenuLResult.
		Button_DoneResult doneResult = (Button_DoneResult)btn_done.GetComponent("Button_DoneResult");
		if (doneResult)
		{
			Destroy(doneResult);
		}
		Button_DoneResult1 doneResult1 = (Button_DoneResult1)btn_done.GetComponent("Button_DoneResult1");
		if (!doneResult1)
		{
			doneResult1 = (Button_DoneResult1)btn_done.AddComponent("Button_DoneResult1");
			doneResult1.menuName = "MenuLResult";
		}
		checkDone = false;
		ClearParams();
		doStopArtifact = false;
		// Polls the global ButtonsBusy flag every 0.01 s, so the window does not open during
		// another button action.
		while (GlSingleton.I().GetBoolean("ButtonsBusy"))
		{
			yield return new WaitForSeconds(0.01f);
		}
		yield return mmanager.StartCoroutine_Auto(mmanager.ShowWindow("MenuLResult"));
		if (GlSingleton.I().GetString("GameType") == "Arcade")
		{
			ShowNameParam(timeName);
		}
		else
		{
			ShowNameParam(artName);
		}
		ArtifactParticlesEnable();
		if (GlSingleton.I().GetString("GameType") == "Arcade")
		{
			yield return StartCoroutine_Auto(MoveArtifactInResult());
		}
		else
		{
			yield return StartCoroutine_Auto(ShowArtifactResult());
		}
		timeBonusVal = 0;
		// Started without waiting, so the digits appear while the time spent is still counting.
		StartCoroutine_Auto(ShowTimeBonus());
		ShowNameParam(nameParams[0]);
		// Count type 1 shows the time as mm:ss.
		yield return StartCoroutine_Auto(Counter(textParams[0], (GlSingleton.I().Get("TimeManager") as TimeManager).GetTimeInt(), 1));
		if (!checkDone && !endResult)
		{
			yield return new WaitForSeconds(paramDelay);
		}
		ShowNameParam(nameParams[1]);
		// Bonus digits are collected by index, so digits that ShowTimeBonus adds while this runs
		// are also picked up.
		yield return StartCoroutine_Auto(CollectTimeBonus());
		if (!checkDone && !endResult)
		{
			yield return new WaitForSeconds(paramDelay);
		}
		ShowNameParam(nameParams[2]);
		int topCollapse;
		// Falls back to 0 when no collapse was recorded.
		if (GlSingleton.I().Cont("MaxExplodeWeight"))
		{
			topCollapse = GlSingleton.I().GetInt("MaxExplodeWeight");
		}
		else
		{
			topCollapse = 0;
		}
		yield return StartCoroutine_Auto(Counter(textParams[2], topCollapse, 0));
		if (!checkDone && !endResult)
		{
			yield return new WaitForSeconds(paramDelay);
		}
		ShowNameParam(nameParams[3]);
		int levelScore = GlSingleton.I().Player().GetLevelScore(GlSingleton.I().GetString("GameType"));
		yield return StartCoroutine_Auto(Counter(textParams[3], levelScore, 0));
		if (!checkDone && !endResult)
		{
			yield return new WaitForSeconds(paramDelay);
		}
		ShowNameParam(nameParams[4]);
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(textParams[4], "FXPayDeskSound");
		// Reads the total that MovePartTimeBonus increments, stores it in the player record for
		// this game type, and shows it at once without counting.
		int totalScore = GlSingleton.I().GetInt("TotalScore" + GlSingleton.I().GetString("GameType"));
		GlSingleton.I().Player().SetTotalScore(GlSingleton.I().GetString("GameType"), totalScore);
		SpriteTextMesh textMesh = (SpriteTextMesh)textParams[4].GetComponent("SpriteTextMesh");
		textMesh.Text = Convert.ToString(totalScore);
		doneResult1 = (Button_DoneResult1)btn_done.GetComponent("Button_DoneResult1");
		if (doneResult1)
		{
			Destroy(doneResult1);
		}
		doneResult = (Button_DoneResult)btn_done.GetComponent("Button_DoneResult");
		if (!doneResult)
		{
			doneResult = (Button_DoneResult)btn_done.AddComponent("Button_DoneResult");
			doneResult.menuName = "MenuLResult";
		}
		// Cleared only here, so a ShowResult that arrives during the sequence does nothing.
		onShowResult = false;
	}

	public IEnumerator ShowTimeBonus()
	{
		if (!endResult)
		{
			yield return new WaitForSeconds(0.2f);
		}
		partsTimeBonus.Clear();
		// For example, a percent of 75 leaves 25, and 25 / 8.33333 truncates to 3 digits. A
		// percent of 0 gives 12 digits.
		float timeLeft = 100 - (GlSingleton.I().Get("TimeManager") as TimeManager).GetTimePercent();
		int digitCount = (int)(timeLeft / 8.33333f);
		for (int i = 0; i < digitCount; i++)
		{
			GameObject[] digits = (GlSingleton.I().Get("ConfigMatch3") as ConfigMatch3).timedigit;
			GameObject digit = digits[RuntimeServices.NormalizeArrayIndex(digits, i)];
			// Places each digit 0.1 below the bonus label in world z before punching it.
			float z = nameParams[1].transform.position.z - 0.1f;
			Vector3 position = digit.transform.position;
			position.z = z;
			digit.transform.position = position;
			Hashtable hashtable = (Hashtable)new Hash();
			hashtable.Add("time", 1f);
			hashtable.Add("x", 1.5f);
			hashtable.Add("y", 1.5f);
			iTween.punchScale(digit, hashtable);
			partsTimeBonus.Add(digit);
			if (!endResult)
			{
				yield return new WaitForSeconds(0.1f);
			}
		}
	}

	public IEnumerator CollectTimeBonus()
	{
		// MovePartTimeBonus is the only other code that writes this label, so an empty list needs
		// an explicit "0".
		if (partsTimeBonus.length == 0)
		{
			GlSingleton.I().SetText(textParams[1], "0");
		}
		// Read by index, since ShowTimeBonus may still be adding digits while they fly.
		for (int i = 0; i < partsTimeBonus.length; i++)
		{
			GameObject part = (GameObject)RuntimeServices.Coerce(partsTimeBonus[i], typeof(GameObject));
			StartCoroutine_Auto(MovePartTimeBonus(part));
			// After endResult, digits are launched 0.01 s apart instead of 0.2 s.
			if (endResult)
			{
				yield return new WaitForSeconds(0.01f);
			}
			else
			{
				yield return new WaitForSeconds(0.2f);
			}
		}
		// Not awaited, so the next value can start while the digits are still reverting.
		StartCoroutine_Auto(RevertTimeBonus());
	}

	public IEnumerator RevertTimeBonus()
	{
		if (!endResult)
		{
			yield return new WaitForSeconds(1f);
		}
		// Waits for each digit's tweens to stop, then shrinks it to scale 0.01. Afterwards
		// Match3InitDigit hands the digits back.
		foreach (object item in partsTimeBonus)
		{
			GameObject part = (GameObject)RuntimeServices.Coerce(item, typeof(GameObject));
			while (iTween.tweenCount(part) != 0)
			{
				yield return new WaitForSeconds(0.01f);
			}
			part.transform.localScale = Vector3.one * 0.01f;
		}
		Msg.Call("Match3InitDigit");
	}

	public IEnumerator MovePartTimeBonus(GameObject part)
	{
		float moveTime = 0.7f;
		// The Bezier path runs from the digit through a point 1.5 right and 0.2 up of the bonus
		// label and ends 0.35 right of it, with both points 0.1 lower in z.
		Vector3 controlPoint = nameParams[1].transform.position + new Vector3(1.5f, 0.2f, 0.1f * -1);
		Vector3 endPoint = nameParams[1].transform.position + new Vector3(0.35f, 0f, 0.1f * -1);
		GameObject trail = (GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)GlSingleton.I().GetGO("TrailParticles1"));
		trail.transform.parent = part.transform;
		trail.transform.localPosition = new Vector3(0, 0, 0.1f);
		Hashtable moveArgs = (Hashtable)new Hash();
		moveArgs.Add("time", moveTime);
		moveArgs.Add("transition", "linear");
		moveArgs.Add("isLocal", false);
		moveArgs.Add("orientToPath", false);
		moveArgs.Add("bezier", new Vector3[] { controlPoint, endPoint });
		iTween.moveToBezier(part, moveArgs);
		Hashtable rotateArgs = (Hashtable)new Hash();
		rotateArgs.Add("time", moveTime);
		rotateArgs.Add("z", 2);
		rotateArgs.Add("transition", "linear");
		iTween.rotateByWorld(part, rotateArgs);
		if (!endResult)
		{
			(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(part, "TimeToTimeBonusSound");
		}
		float endTime = Time.time + moveTime;
		// Polls every 0.01 s for the length of the flight. On endResult it finishes the tween,
		// snapping the digit to the end of its path.
		while (endTime > Time.time)
		{
			yield return new WaitForSeconds(0.01f);
			if (endResult)
			{
				iTween.finish(part);
				break;
			}
		}
		StartCoroutine_Auto(FlashParticles(part));
		// Each digit adds 200 to both the label and the stored total. Three digits show 200, then
		// 400, then 600.
		timeBonusVal += 200;
		int totalScore = GlSingleton.I().GetInt("TotalScore" + GlSingleton.I().GetString("GameType")) + 200;
		GlSingleton.I().Set("TotalScore" + GlSingleton.I().GetString("GameType"), totalScore);
		GlSingleton.I().SetText(textParams[1], timeBonusVal.ToString());
	}

	public IEnumerator FlashParticles(GameObject go)
	{
		// GetComponentsInChildren also returns the object's own transform, and skipping it keeps
		// the digit itself alive while its trail is destroyed.
		Component[] children = go.GetComponentsInChildren(typeof(Transform));
		foreach (Component child in children)
		{
			if (child != go.transform)
			{
				Destroy(child.gameObject);
			}
		}
		GameObject flash = (GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)GlSingleton.I().GetGO("FlashParticles1"));
		flash.transform.position = go.transform.position;
		Vector3 position = go.transform.position;
		// After the flash is placed, the digit moves to world z -1. The flash is destroyed 0.5 s
		// later.
		position.z = -1;
		go.transform.position = position;
		yield return new WaitForSeconds(0.5f);
		Destroy(flash);
	}

	/// <summary>
	/// Turns the object on and fades it in from alpha 0 over 0.1 s.
	/// </summary>
	public void ShowNameParam(GameObject obj)
	{
		obj.active = true;
		GameObject fadeObj = obj;
		Hashtable hashtable = (Hashtable)new Hash();
		hashtable.Add("time", 0.1f);
		hashtable.Add("alpha", 0f);
		iTween.fadeFrom(fadeObj, hashtable);
	}

	public void SetText(GameObject obj, int val, int cnttype)
	{
		string text = string.Empty;
		int countType;
		// Type 0 shows the plain number and type 1 shows mm:ss. Any other type writes an empty
		// string.
		switch (countType = cnttype)
		{
		case 0:
			text = val.ToString();
			break;
		case 1:
			text = GetTimeStr(val);
			break;
		}
		GlSingleton.I().SetText(obj, text);
	}

	public IEnumerator Counter(GameObject obj, int val, int cnttype)
	{
		// With val 300: steps is 30 and the delay is 1.5 / 30 = 0.05, which falls within the
		// clamps, so the count moves in tens for 1.5 s.
		int step = 10;
		int steps = val / step;
		float delay = counterDelay / steps;
		if (delay > maxCounterDelay)
		{
			delay = maxCounterDelay;
		}
		// With val 1000: the delay of 0.015 is raised to 0.03, step becomes (int)(1000 * 0.03 /
		// 1.5) = 20, and steps is 50, which still takes 1.5 s. Below 10, steps is 0 and the float
		// delay becomes infinite, so the clamp sets it to 0.1 and the loop is skipped.
		if (delay < minCounterDelay)
		{
			delay = minCounterDelay;
			step = (int)(val * delay / counterDelay);
			steps = val / step;
		}
		int current = 0;
		for (int i = 0; i < steps; i++)
		{
			// Shows the value before stepping it, so the count starts at 0. The exact value is
			// written after the loop.
			SetText(obj, current, cnttype);
			if (!endResult)
			{
				(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(obj, "FXDingShortSound");
			}
			current += step;
			if (!endResult)
			{
				yield return new WaitForSeconds(delay);
			}
			// Breaking out leaves the jump to val to the final SetText.
			if (checkDone || endResult)
			{
				break;
			}
		}
		SetText(obj, val, cnttype);
		if (!endResult)
		{
			(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(obj, "FXDingShortSound");
		}
	}

	public string GetTimeStr(int tm)
	{
		string text = string.Empty;
		int minutes = tm / 60;
		// For example, 125 becomes "02:05".
		int seconds = tm % 60;
		text = string.Format("{0:D2}:{1:D2}", minutes, seconds);
		return text;
	}

	public void StopArtifact()
	{
		DoStopArtifact();
	}

	/// <summary>
	/// Only raises the flag. MoveArtifactInResult reads it to end its flight early.
	/// </summary>
	public void DoStopArtifact()
	{
		doStopArtifact = true;
	}

	public IEnumerator ShowArtifactResult()
	{
		onShowArtefact = true;
		// Sends ArtifactJump, then polls every 0.03 s until the ArtifactLanding path clears
		// onShowArtefact or endResult is set.
		Msg.Call("ArtifactJump");
		while (onShowArtefact)
		{
			yield return new WaitForSeconds(0.03f);
			if (endResult)
			{
				break;
			}
		}
	}

	public void ArtifactLanding()
	{
		StartCoroutine_Auto(DoArtifactLanding());
	}

	public IEnumerator DoArtifactLanding()
	{
		int artifactId = GlSingleton.I().GetInt("CollectedArtifact");
		LayerBlocks blocks = (LayerBlocks)GlSingleton.I().GetGA().GetLayer("Blocks");
		Element element = blocks.GetDictElement(artifactId);
		int spriteNum = element.elspritenum;
		int texHeight;
		// Ids up to 366 use artMaterial with a 16-row atlas, and higher ids use artMaterial3 with
		// 4 rows. Both atlases are 8 columns wide.
		if (!(artifactId > 366))
		{
			artPlane.renderer.material = blocks.artMaterial;
			texHeight = 16;
		}
		else
		{
			artPlane.renderer.material = blocks.artMaterial3;
			texHeight = 4;
		}
		SpriteAtlasTexture atlas = (SpriteAtlasTexture)artPlane.GetComponent("SpriteAtlasTexture");
		if (!atlas)
		{
			atlas = (SpriteAtlasTexture)artPlane.AddComponent("SpriteAtlasTexture");
			atlas.texWidth = 8;
			atlas.texHeight = texHeight;
			atlas.sprite = spriteNum;
			atlas.clamp = false;
		}
		else
		{
			atlas.texWidth = 8;
			atlas.texHeight = texHeight;
			atlas.sprite = spriteNum;
			atlas.clamp = false;
			// Only an existing atlas component is explicitly told to reapply its texture.
			atlas.SetAtlasTexture();
		}
		artPlane.active = true;
		// The scale is saved before the punch and restored afterwards, so a punch cut short by
		// iTween.finish leaves no leftover scale.
		Vector3 scale = artPlane.transform.localScale;
		Hashtable hashtable = (Hashtable)new Hash();
		hashtable.Add("time", 1f);
		hashtable.Add("x", 1.5f);
		hashtable.Add("y", 1.5f);
		iTween.punchScale(artPlane, hashtable);
		float endTime = Time.time + 1.1f;
		while (endTime > Time.time)
		{
			yield return new WaitForSeconds(0.03f);
			if (endResult)
			{
				iTween.finish(artPlane);
				// Waits one frame after finishing the tween, then restores the scale.
				yield return null;
				break;
			}
		}
		artPlane.transform.localScale = scale;
		ArtifactQuake quake = (ArtifactQuake)artPlane.GetComponent("ArtifactQuake");
		if (!quake)
		{
			quake = (ArtifactQuake)artPlane.AddComponent("ArtifactQuake");
		}
		onShowArtefact = false;
	}

	public IEnumerator MoveArtifactInResult()
	{
		GameObject person = (GlSingleton.I().Get("ConfigMatch3") as ConfigMatch3).mainperson;
		// Clones the main person at its own x and y but on the artifact's z, and hides the
		// original.
		stateObject = (GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)person, new Vector3(0, 0, -1), person.transform.rotation);
		Vector3 statePosition = stateObject.transform.position;
		statePosition.x = person.transform.position.x;
		statePosition.y = person.transform.position.y;
		statePosition.z = artPlane.transform.position.z;
		stateObject.transform.position = statePosition;
		(GlSingleton.I().Get("ConfigMatch3") as ConfigMatch3).mainperson.active = false;
		GameObject trail = (GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)trailPrefab);
		trail.transform.parent = stateObject.transform;
		trail.transform.localPosition = Vector3.zero;
		// The Bezier path curves through a point 0.5 left and 4 up from the start and ends at a
		// small offset from the artifact, lasting 1 s.
		Vector3 controlPoint = stateObject.transform.position + new Vector3(0.5f * -1, 4f, 0);
		Vector3 endPoint = artPlane.transform.position + new Vector3(0.0948452f * -1, 0.076606f, 0);
		Hashtable hashtable = (Hashtable)new Hash();
		hashtable.Add("time", 1f);
		hashtable.Add("transition", "linear");
		hashtable.Add("isLocal", false);
		hashtable.Add("axis", "z");
		hashtable.Add("orientToPath", false);
		hashtable.Add("bezier", new Vector3[] { controlPoint, endPoint });
		iTween.moveToBezier(stateObject, hashtable);
		float endTime = Time.time + 1f;
		// Ends early on StopArtifact or EndResult. The flag from StopArtifact is then reset so the
		// next showing starts clean.
		while (Time.time < endTime && !doStopArtifact && !endResult)
		{
			yield return new WaitForSeconds(0.01f);
		}
		if (doStopArtifact)
		{
			doStopArtifact = false;
		}
		// Finishing snaps the clone to the end of its path before its look is copied.
		iTween.finish(stateObject);
		if (endResult)
		{
			// The trail is removed at once only when skipping. Otherwise it goes with the clone
			// when the clone is destroyed.
			Destroy(trail);
		}
		// Copies the clone's material and atlas settings so the artifact plane looks like the
		// clone.
		artPlane.renderer.material = stateObject.renderer.material;
		SpriteAtlasTexture source = (SpriteAtlasTexture)stateObject.GetComponent("SpriteAtlasTexture");
		SpriteAtlasTexture target = (SpriteAtlasTexture)artPlane.GetComponent("SpriteAtlasTexture");
		if (!target)
		{
			target = (SpriteAtlasTexture)artPlane.AddComponent("SpriteAtlasTexture");
			target.texWidth = source.texWidth;
			target.texHeight = source.texHeight;
			target.sprite = source.sprite;
			target.clamp = source.clamp;
		}
		else
		{
			target.texWidth = source.texWidth;
			target.texHeight = source.texHeight;
			target.sprite = source.sprite;
			target.clamp = source.clamp;
			target.SetAtlasTexture();
		}
		// The clone is hidden at once but destroyed 1.5 s later.
		stateObject.renderer.enabled = false;
		artPlane.active = true;
		ArtifactQuake quake = (ArtifactQuake)artPlane.GetComponent("ArtifactQuake");
		if (!quake)
		{
			quake = (ArtifactQuake)artPlane.AddComponent("ArtifactQuake");
		}
		Destroy(stateObject, 1.5f);
	}
}
