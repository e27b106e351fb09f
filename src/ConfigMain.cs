/*
 * Builds the main menu screen: it finds the menu's scene objects, registers them under names with
 * GlSingleton, hooks up their button behaviours and groups them under interface ids. It then runs
 * a timed intro of looping water and bird sounds, particles and a slowly accelerating menu
 * animation. StartAnim starts the intro and Update drives it through TuneAnimation. ShowStump and
 * HideStump answer messages by zooming between the menu and a stump background, saving and
 * restoring both transforms. Buttons stay disabled while a transition runs.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ConfigMain : MonoBehaviour {

/// <summary>
/// Duration in seconds of each volume fade done by AudioFade.
/// </summary>
public float fadeInTime = 1.0f;

private static GameObject obj;
/// <summary>
/// Time the intro began, set by StartAnim once "Config" is available; TuneAnimation measures its
/// delays from it.
/// </summary>
public static float startTime;
private static GameObject mainMenu;

private GameObject wheel;
private GameObject birdsObject;
private GameObject wheelObject;
private Hashtable texts;
private GameObject mainBG;
private GameObject stumpBG;

private bool tuneAnimation = false;
private GameObject playArcadeButton;

private GameObject testButtonOnBuildVersion;

//------------------------------------------------------------------------------
public string[] listStartInterface = new string[]
{
							"iMainPlayArcade",
							"iMainPlayStory",
							"iMainOption",
							"iMainHelp",
							"iMainQuit",
							"iMainScore",
							"iMainStump",
							"iMainProfiles",
							"iMainOnBuildVersion",
							"iMainAdd",
							"iMain_ixviRen"
};

public bool paused = false;
public bool infade = false;
private bool wheelPlay = false;

private bool bubble = false;

private Vector3 oldmmsize;        // размер глобуса меню
private Vector3 oldstsize;        // размер активной сцены
private Vector3 oldmmpos;         // позиция глобуса меню
private Vector3 oldstpos;         // позиция активной сцены
/// <summary>
/// Scale and position the stump background is shrunk to, so the zoom in DoShowStump starts from it
/// and DoHideStump ends on it.
/// </summary>
private Vector3 stsize = new Vector3(0.4237288f, 0.4237288f, 1);
private Vector3 stpos = new Vector3(0.1778f * (-1), 0.0148f, 0);
private GameObject st;
	
/// <summary>
/// Length in seconds of each stump zoom tween; the fades are timed from it too.
/// </summary>
public float stumptime = 0.7f;

//------------------------------------------------------------------------------
public void OnEnable()
{
	Msg.AddListener("ShowStump", ShowStump);
	Msg.AddListener("HideStump", HideStump);
	Msg.AddListener("UnlockArcade", UnlockArcade);
	Msg.AddListener("LockArcade", LockArcade);
	// This listener is bound to this game object, unlike the four global ones above.
	Msg.AddListener(gameObject, "InterfaceState", InterfaceState);
}

//------------------------------------------------------------------------------
public void OnDisable()
{
	Msg.RemoveListener("HideStump", HideStump);
	Msg.RemoveListener("ShowStump", ShowStump);
	Msg.RemoveListener("UnlockArcade", UnlockArcade);
	Msg.RemoveListener("LockArcade", LockArcade);
	Msg.RemoveListener(gameObject, "InterfaceState", InterfaceState);
}

//------------------------------------------------------------------------------
public void InterfaceState(object st)
{
	// Sends one "InterfaceEvent" per listed id with the same state; DoShowStump passes 0 and
	// DoHideStump passes 1.
	for(int i = 0; i < listStartInterface.Length; i++)
		Msg.Call("InterfaceEvent", "ConfigMain", listStartInterface[i] as object, st);
}

//------------------------------------------------------------------------------
public void Start()
{
	Interface.Add(gameObject, "iMenuMain");

	GlSingleton gls = GlSingleton.I();
	
	// A build string ending in "o" makes the version label clickable; any other value strips its
	// collider so it takes no clicks.
	string ver = GlSingleton.I().GetSettingsString("Build");
	
	GameObject obj = GameObject.Find("MenuMain/Text_Version");
	
	GlSingleton.I().SetText(obj, ver);
	
	MeshCollider collider_MenuMain_Text_Version = (MeshCollider)obj.GetComponent("MeshCollider");
	
	if (ver.EndsWith("o"))
	{
		if (collider_MenuMain_Text_Version == null)
			obj.AddComponent("MeshCollider");
		obj.AddComponent("Button_OutroGo2");
		Interface.Add(obj, "iMainOnBuildVersion");
	}
	else
	{
		if (collider_MenuMain_Text_Version != null)
			Object.Destroy(collider_MenuMain_Text_Version);
	}
	
	gls.Reg("FallWater", GameObject.Find("MenuMain/FallWater"));
	gls.Reg("WaterBubles", GameObject.Find("MenuMain/WaterBubles"));
	gls.Reg("WaterFog", GameObject.Find("MenuMain/WaterFog"));
	mainBG = (GameObject)gls.Reg("MainBG", GameObject.Find("M_Main/Back02"));
	stumpBG = (GameObject)gls.Reg("StumpBG", GameObject.Find("Background_14_Stump/Back02"));	
	

	// Кнопка Аркады
	playArcadeButton = GameObject.Find("M_Main/B_PlayArcade");	
	gls.Reg("B_PlayArcade", playArcadeButton);
	// Registered and greyed or whitened by LockArcade before its interface id is added.
	MenuElement.SetButton(playArcadeButton, "Button_PlayArcade", 4);
	playArcadeButton.AddComponent(typeof(Button_PlayArcadeMouseOver));
		
	LockArcade();
	Interface.Add(playArcadeButton, "iMainPlayArcade");
	
	
	
	GameObject button = (GameObject)gls.Reg("B_PlayStory", GameObject.Find("M_Main/B_PlayStory"));
	MenuElement.SetButton("B_PlayStory", "Button_SelectDifficulty");
	Interface.Add(button, "iMainPlayStory");
	
	button = (GameObject)gls.Reg("B_Options", GameObject.Find("M_Main/B_Options"));
	MenuElement.SetButton("B_Options", "Button_Opt");
	Interface.Add(button, "iMainOption");
	
	button = (GameObject)gls.Reg("B_Help", GameObject.Find("M_Main/B_Help"));
	MenuElement.SetButton("B_Help", "Button_MainHelp");
	Interface.Add(button, "iMainHelp");
	
	button = (GameObject)gls.Reg("B_Quit", GameObject.Find("M_Main/B_Quit"));
	MenuElement.SetButton("B_Quit", "Button_Quit");
	Interface.Add(button, "iMainQuit");

	button = (GameObject)gls.Reg("B_MainAdd", GameObject.Find("M_MainAdd/Button_MoreGames"));
	GameObject borderMoreGames = GameObject.Find("M_MainAdd/Border_MoreGames");
	
	// The more-games button and its border appear and get a handler only when the setting is on;
	// otherwise they are hidden and never added to the interface.
	if (GlSingleton.I().GetSettingsBoolean("MoreGames"))
	{
		button.active = true;
		borderMoreGames.active = true;
		MenuElement.SetButton("B_MainAdd", "Button_MainAdd");
		Interface.Add(button, "iMainAdd");
	}
	else
	{
		button.active = false;
		borderMoreGames.active = false;
	}
	
	button = (GameObject)gls.Reg("B_Main_ixviRen", GameObject.Find("M_Main_ixviRen/Button_ixviRen"));
	
	if (GlSingleton.I().GetSettingsBoolean("Zenrivo"))
	{
		button.active = true;
		MenuElement.SetButton("B_Main_ixviRen", "Button_Main_ixviRen");
		Interface.Add(button, "iMain_ixviRen");
	}
	else
		button.active = false;

	
	button = (GameObject)gls.Reg("B_Score", GameObject.Find("M_Main/B_Score"));

// Puts the score button at z = -2.3 in local space.
float oo = 2.3f * -1;
Vector3 ooo = button.transform.localPosition;
ooo.z = oo;
button.transform.localPosition = ooo;

	MenuElement.SetButton(button, "Button_Scor");
	button.AddComponent("ScoreQuake");
	Interface.Add(button, "iMainScore");
	
	button = (GameObject)gls.Reg("B_Stump", GameObject.Find("M_Main/B_Stump"));
	button.AddComponent("MeshCollider");
	button.AddComponent("Button_Stump");
	Interface.Add(button, "iMainStump");
	
	wheel = (GameObject)gls.Reg("Wheel", GameObject.Find("M_Main/D_Wheel"));
	wheelObject = (GameObject)gls.Reg("WheelObject", GameObject.Find("MenuMain/WheelObject"));
	if (wheelObject)
	{
		// Each ambient object gets its own AudioSource that does not play on awake; StartAnim
		// loads and starts the clips. The MusicObjects entry pairs the object with its sound name.
		wheelObject.AddComponent(typeof(AudioSource));
		wheelObject.audio.playOnAwake = false;	
		gls.GetHashtable("MusicObjects").Add(wheelObject, "WaterSound");
	}
	
	birdsObject = (GameObject)gls.Reg("BirdsObject", GameObject.Find("MenuMain/BirdsObject"));
	if (birdsObject)
	{
		birdsObject.AddComponent(typeof(AudioSource));
		birdsObject.audio.playOnAwake = false;	
		gls.GetHashtable("MusicObjects").Add(birdsObject, "BirdsSound");
	}
	
	GameObject profiles = GameObject.Find("M_Main/B_Profiles");
	MenuElement.SetButton(profiles, "Button_IfThis");
	Interface.Add(profiles, "iMainProfiles");
	
	gls.SetText("MenuMain/Text_Player", gls.Player().GetActivePlayer());
	mainMenu = GameObject.Find("MenuMain/M_Main");
	mainMenu.animation.playAutomatically = false;
	mainMenu.animation.wrapMode = WrapMode.Loop;
	mainMenu.animation.animateOnlyIfVisible = true;
	// Every clip is frozen at speed 0, so the menu stays still until TuneAnimation ramps the
	// speeds up.
	foreach (AnimationState state in mainMenu.animation)
	{
		state.speed = 0;
	}
}



public void LockArcade()
{
	// Greys the arcade button only when the arcade lock is set and CheatMode is 0; otherwise it
	// tints it white.
	if (GlSingleton.I().Player().GetGameLock("Arcade") && GlSingleton.I().GetInt("CheatMode") == 0)
		iTween.colorTo(playArcadeButton, new Hashtable { { "color", Color.gray }, { "time", 0.1f } });
	else
		iTween.colorTo(playArcadeButton, new Hashtable { { "color", Color.white }, { "time", 0.1f } });
}

public void UnlockArcade()
{
	iTween.colorTo(playArcadeButton, new Hashtable { { "color", Color.white }, { "time", 0.1f } });
	// Clears the arcade lock as well as whitening the button, so a later LockArcade keeps it
	// white.
	GlSingleton.I().Player().SetGameLock("Arcade", false);
}

//------------------------------------------------------------------------------
public IEnumerator StartAnim()
{
	yield return new WaitForSeconds(0.1f);
	SoundElement snd;
	// Both sources get their looping clips at volume 0. Birds start playing at once, while the
	// wheel sound waits for TuneAnimation after 1.8 s. A missing sound element is logged and that
	// source is left unset.
	if(wheelObject)
	{
		snd = GlSingleton.I().GetSE("WaterSound");
		if(snd != null)
		{
			wheelObject.audio.Stop();
			wheelObject.audio.volume = 0;
			wheelObject.audio.rolloffFactor = snd.rolloff;
			wheelObject.audio.clip = snd.snd;
			wheelObject.audio.loop = true;
		}
		else
			Debug.LogError("No AudioClip in GlSingleton");
	}
	if(birdsObject)
	{
		snd = GlSingleton.I().GetSE("BirdsSound");
		if(snd != null)
		{
			birdsObject.audio.Stop();
			birdsObject.audio.volume = 0;
			birdsObject.audio.rolloffFactor = snd.rolloff;
			birdsObject.audio.clip = snd.snd;
			birdsObject.audio.loop = true;
			birdsObject.audio.Play();
		}
		else
			Debug.LogError("No AudioClip in GlSingleton");
	}
	GlSingleton.I().GetGO("FallWater").particleEmitter.emit = true;
	
	// Polls every 0.1 s until "Config" exists. Only then do the fade and the animation clock
	// start.
	while(!GlSingleton.I().Cont("Config"))
	{
		yield return new WaitForSeconds(0.1f);
	}
	StartCoroutine(AudioFade());
	startTime = Time.time;
	tuneAnimation = true;
}
//------------------------------------------------------------------------------
public void PauseAll(bool state)
{	
	paused = state;
	if (state)
	{
		// Pausing stops the menu animation outright and only pauses the two sounds.
		wheelObject.audio.Pause();
		birdsObject.audio.Pause();
		mainMenu.animation.Stop();
	}
	else
	{
		mainMenu.animation.Play();
		wheelObject.audio.volume = 0f;
		birdsObject.audio.volume = 0f;
		// Play restarts a clip from its beginning, so each playback time is saved and put back to
		// resume where it paused. The volumes go to 0 and AudioFade raises them again.
		float time = wheelObject.audio.time;
		wheelObject.audio.Play();
		wheelObject.audio.time = time;
		time = birdsObject.audio.time;
		birdsObject.audio.Play();
		birdsObject.audio.time = time;
		StartCoroutine(AudioFade());
	}
}

/// <summary>
/// Raises both ambient volumes from 0 to SndMusic times each sound's ratio over fadeInTime. The
/// infade flag makes a call during a running fade return at once.
/// </summary>
private IEnumerator AudioFade()
{
	if (!infade)
	{
		infade = true;
		wheelObject.audio.volume = 0;
		birdsObject.audio.volume = 0;		
		float wheelSound = GlSingleton.I().GetSE("WaterSound").ratio * GlSingleton.I().GetConfigFloat("SndMusic");
		float birdsSound = GlSingleton.I().GetSE("BirdsSound").ratio * GlSingleton.I().GetConfigFloat("SndMusic");
		float deltaTime;
		// This local startTime hides the static field; it is the current frame time.
		float startTime = Time.time;				
		float endTime = startTime + fadeInTime;		
		float oldTime = startTime;
		float volFactor;
		while (startTime < endTime)
		{	
			deltaTime = startTime - oldTime;
			oldTime = startTime;
			// Each frame adds the target scaled by its share of fadeInTime. With fadeInTime 1, a
			// target of 0.8 and a 0.02 s frame, one step adds 0.016. The first pass adds nothing,
			// because deltaTime is 0.
			volFactor = deltaTime / fadeInTime;
			wheelObject.audio.volume += wheelSound * volFactor;
			birdsObject.audio.volume += birdsSound * volFactor;
			yield return null;
			startTime = Time.time;

		}
		// Snaps to the exact targets, since the per-frame sums can fall short of or pass them.
		wheelObject.audio.volume = wheelSound;
		birdsObject.audio.volume = birdsSound;
		infade = false;
	}
	yield return null;
}

//------------------------------------------------------------------------------
public void Update()
{
	if (tuneAnimation && mainMenu)
		TuneAnimation();
}

//------------------------------------------------------------------------------
public void TuneAnimation()
{
	// Before 1.8 s nothing changes. After it, speeds grow by 0.2 per second up to 0.54, so from 0
	// that takes 2.7 s and ends near 4.5 s. Once a state reaches 0.54, tuneAnimation is cleared
	// and Update stops calling this.
	float deltaTime = Time.time - startTime;
	if (deltaTime > 1.8f)
	{
		foreach (AnimationState state in mainMenu.animation)
		{
			if (state.speed < 0.54f)
				state.speed += Time.deltaTime * 0.2f;
			else
				tuneAnimation = false;
		}
		// Runs once: starts the menu animation and the wheel sound, unless the menu is paused at
		// that moment.
		if (!wheelPlay)
		{
			wheelPlay = true;
			if (!paused)
			{
				mainMenu.animation.Play();
				wheelObject.audio.Play();
			}
		}
	}
	// Runs once at 2.5 s, well before the speed ramp ends, so it fires while tuneAnimation is
	// still set.
	if (deltaTime > 2.5f && !bubble)
	{
		bubble = true;
		GlSingleton.I().GetGO("WaterBubles").particleEmitter.emit = true;
		GlSingleton.I().GetGO("WaterFog").particleEmitter.emit = true;
		mainBG.AddComponent("ScrollMainTexture");
	}
}

//------------------------------------------------------------------------------
public void ShowStump()
{
  StartCoroutine(DoShowStump());
}
//------------------------------------------------------------------------------
public void HideStump()
{
  StartCoroutine(DoHideStump());
}
//------------------------------------------------------------------------------
public IEnumerator DoShowStump()
{
	// Disables the menu interface and marks buttons and Escape as busy until the transition ends.
	InterfaceState(0);
	GlSingleton.I().Set("ButtonsBusy", true);
	GlSingleton.I().ReReg("EscBusy", true);	
	Msg.Call("BroadcastChangeWindow");
	(GlSingleton.I().Get("BackgroundManager") as BackgroundManager).ShowBG("Background_14_Stump");
	// The stump background's own transform is saved before it is shrunk to stsize and stpos. It
	// then tweens back to that saved size while the menu grows and moves away, which looks like
	// zooming into the stump.
	st = (GlSingleton.I().Get("BackgroundManager") as BackgroundManager).GetActiveBG();
	oldstsize = st.transform.localScale;
	oldstpos = st.transform.localPosition;
	st.transform.localScale = stsize;
	st.transform.localPosition = stpos;
	oldmmpos = gameObject.transform.localPosition;
	oldmmsize = gameObject.transform.localScale;
	
	Vector3 mmsize = new Vector3(2.36f, 2.36f, 1);
	Vector3 mmpos = new Vector3(0.41f, 0.03f * (-1), 5);
	
	iTween.scaleTo(gameObject, new Hashtable { { "time", stumptime }, { "scale", mmsize }, { "transition", "easeOutSine" } });
	iTween.scaleTo(st, new Hashtable { { "time", stumptime }, { "scale", oldstsize }, { "transition", "easeOutSine" } });
	iTween.moveTo(gameObject, new Hashtable { { "time", stumptime }, { "position", mmpos }, { "transition", "easeOutSine" } });
	iTween.moveTo(st, new Hashtable { { "time", stumptime }, { "position", oldstpos }, { "transition", "easeOutSine" } });	
	yield return new WaitForSeconds(stumptime * 0.5f);
	// Halfway through the zoom the menu fades out, and this waits for that fade to finish.
	yield return (GlSingleton.I().Get("FaderShower") as FaderShower).StartCoroutine((GlSingleton.I().Get("FaderShower") as FaderShower).Fade(gameObject, 1, stumptime));
	// Moves the faded menu 50 units along x, out of the way of the stump screen; DoHideStump moves
	// it back.
	float go = gameObject.transform.position.x + 50;
	Vector3 v3MapPos = gameObject.transform.position;
	v3MapPos.x = go;
	gameObject.transform.position = v3MapPos;
	yield return new WaitForSeconds(1);
	// Sends the stump messages only if the stump background is still the active one after the
	// one-second wait.
	if((GlSingleton.I().Get("BackgroundManager") as BackgroundManager).GetActive() == "Background_14_Stump")
	{
		Msg.Call("SwitchPersBlink");
		Msg.Call("SwitchStumpClose");
	}
	GlSingleton.I().Set("ButtonsBusy", false);
	yield return null;
}
//------------------------------------------------------------------------------
public IEnumerator DoHideStump()
{
	GlSingleton.I().Set("ButtonsBusy", true);
	Msg.Call("BroadcastChangeWindow");
	float go = gameObject.transform.position.x - 50;
	Vector3 v3MapPos = gameObject.transform.position;
	v3MapPos.x = go;
	gameObject.transform.position = v3MapPos;
	(GlSingleton.I().Get("FaderShower") as FaderShower).StartCoroutine((GlSingleton.I().Get("FaderShower") as FaderShower).Show(gameObject, 1, stumptime));
	
	yield return new WaitForSeconds(stumptime * 0.5f);
	iTween.scaleTo(gameObject, new Hashtable { { "time", stumptime }, { "scale", oldmmsize }, { "transition", "easeInSine" } });
	iTween.scaleTo(st, new Hashtable { { "time", stumptime }, { "scale", stsize }, { "transition", "easeInSine" } });
	iTween.moveTo(gameObject, new Hashtable { { "time", stumptime }, { "position", oldmmpos }, { "transition", "easeInSine" } });
	iTween.moveTo(st, new Hashtable { { "time", stumptime }, { "position", stpos }, { "transition", "easeInSine" } });
	yield return new WaitForSeconds(stumptime);
	// Puts the stump background's saved transform back once the zoom ends, so the next ShowStump
	// reads its real size and position before it is hidden.
	st.transform.localScale = oldstsize;
	st.transform.localPosition = oldstpos;
	Msg.Call("SwitchStumpClose");
	Msg.Call("SwitchPersBlink");
	GlSingleton.I().ReReg("EscBusy", false);
	(GlSingleton.I().Get("BackgroundManager") as BackgroundManager).HideBG();
	GlSingleton.I().Set("ButtonsBusy", false);
	// Enables the menu interface again only after every tween and message has finished.
	InterfaceState(1);
	yield return null;
}

}
