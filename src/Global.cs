/*
 * Builds the main menu at startup and saves player progress on exit, using GlSingleton as a
 * registry shared through string keys. Awake loads the star prefab and registers the cursor. Start
 * then registers scene objects, effects, music and the font, attaches a Config component to each
 * menu object and records it in the MenuManager's menuHash, starts LoadParam and LoadGamePlay, and
 * finally sets MenuLoaded. LoadParam reads the scenario and tips plists one after the other,
 * waiting while LevelUtils is busy. Outside the editor, the first quit is cancelled so that a
 * coroutine can save on the next frame and then quit again with allowQuitting set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class Global : MonoBehaviour 
{

public GameObject centerScene;
public GameObject cursor;
private GameObject scoreButton;
/// <summary>
/// Base folder for Load/Scenario.plist and Load/Tips.plist, computed once in the constructor.
/// </summary>
private string pathApp;
/// <summary>
/// Only SaveAndQuit sets this; while it is false, OnApplicationQuit saves first and, in a build,
/// cancels the quit.
/// </summary>
private bool allowQuitting;
/// <summary>
/// Loaded in Awake and handed to every ButterflyStars component that OneButterflyEffect adds.
/// </summary>
private Object starparticle;



public Global (){
    pathApp = FileUtils.GetAppPath() ;
	allowQuitting = false ;
}
 

// Манипуляции для подготовки мыши
public void  OnEnable (){
    // Subscribes only while the component is enabled; OnDisable removes the same handler.
    Msg.AddListener("ShowCustomCursor", new MsgDelegate(ShowCustomCursor));
}

public void  OnDisable (){
    Msg.RemoveListener("ShowCustomCursor", new MsgDelegate(ShowCustomCursor));
}

public void  ShowCustomCursor (){
	// Runs the polling in a coroutine so that the message handler returns at once.
	StartCoroutine_Auto (DoShowCustomCursor ());
}

/// <summary>
/// Polls every 0.01 s until the CustomCursor config key exists and stops if it is false. It then
/// polls until CursorTextureLoaded is registered and true. Awake re-registers that key as true, so
/// the second loop only waits if its value is changed elsewhere.
/// </summary>
public IEnumerator  DoShowCustomCursor (){
    // ущербная система синхронизации настроек
    while (!GlSingleton.I().GetConfig().Contains("CustomCursor")) {
        yield return new WaitForSeconds (.01f);
    }
    if (GlSingleton.I().GetConfigBoolean("CustomCursor") == false)
        yield break;
    // ждать когда загрузится текстура
    while (GlSingleton.I().Cont("CursorTextureLoaded") == false 
        || !GlSingleton.I().GetBoolean("CursorTextureLoaded")) {
        yield return new WaitForSeconds (.01f);
    }
	cursor.SetActiveRecursively(true);
    yield break;
}

public IEnumerator WaitSaveAndQuit ()
{
    // Waiting one frame lets the save and the second Application.Quit run after OnApplicationQuit
    // has cancelled the first quit.
    yield return null;
    SaveAndQuit();
    // SaveAndQuit has set allowQuitting by now, so the OnApplicationQuit raised here takes the
    // unhook branch instead of cancelling again.
    Application.Quit();
    yield break;
}

/// <summary>
/// Saves only; it does not quit. First the LevelUtils config, then the active player and, under the
/// conditions below, the current level, then it opens the survey if enabled, and last it sets
/// allowQuitting.
/// </summary>
public void  SaveAndQuit(){
    if (GlSingleton.I().Cont("LevelUtils"))
        (GlSingleton.I().Get("LevelUtils") as LevelUtils).SaveCfgImmediate();
    if (GlSingleton.I().Player() != null) 
    {
        PlayerProp.SaveActivePlayer();
        // The level is saved only when the last completed level for the current GameType is
        // non-zero and both LevelFileName and CurrentGamePlay are registered. Example: idxPlayer 0
        // and LevelFileName "L3" give PlayerProp._path + "/1/L3.plist".
        if (GlSingleton.I().Player().GetLastLevelComplited(GlSingleton.I().GetString("GameType")) != 0
            && GlSingleton.I().Cont("LevelFileName") && GlSingleton.I().Cont("CurrentGamePlay")) 
        {
            (GlSingleton.I().Get("LevelUtils") as LevelUtils).SaveLevelImmediate(PlayerProp._path + "/" + (PlayerProp.idxPlayer + 1) + "/"
                + GlSingleton.I().GetString("LevelFileName") + ".plist", GlSingleton.I().GetInt("CurrentGamePlay"));
        }
    }
	// The survey page opens only when the Survey setting is true and a SurveyUrl setting exists.
	if (GlSingleton.I().GetSettingsBoolean("Survey") && GlSingleton.I().ContSettings("SurveyUrl"))
		GlSingleton.I().GoToURL(GlSingleton.I().GetSettingsString("SurveyUrl"));
	allowQuitting = true;
}

public void  OnApplicationQuit (){
    // In the editor the save runs synchronously and the quit is never cancelled.
    if (Application.isEditor) {
		if (!allowQuitting)
        	SaveAndQuit();
		if (Stat.isLog)
        	Debug.Log("Application in editor closed");
    } else {
        if (!allowQuitting) {
            // Saving is deferred to a coroutine, and this quit is cancelled so that the coroutine
            // can run.
            StartCoroutine_Auto(WaitSaveAndQuit());
            Application.CancelQuit();
        } else {
            // отключить глобальный хук
            WinAPI.UnsetWindowHook();
			if (Stat.isLog)
        		Debug.Log("Application closed");
		}
    }
}

public void  Awake (){
 	starparticle = Resources.Load("Effect/StarParticle5_prefab");
    // Registered here so that other components can find the cursor object before Start runs.
    GlSingleton.I().Reg("Cursor", cursor);
    GlSingleton.I().ReReg("CursorTextureLoaded", true);
}

/// <summary>
/// Runs as a coroutine. Center must be found first because FaderShower is attached to it, and the
/// fade plane must exist before menus call QuickFade.
/// </summary>
public IEnumerator Start() {
	centerScene = (GameObject)RuntimeServices.Coerce(GlSingleton.I().Reg("Center", GameObject.Find("Center")), typeof(GameObject));

	// Not awaited, so Scenario and Tips may be registered after MenuLoaded is set at the end of
	// Start.
	StartCoroutine_Auto (LoadParam());

	GlSingleton.I().Reg("CheatMode", 0);
	GlSingleton.I().Reg("GameType", "");
	
	GlSingleton.I().Reg("DoCastleEnabled", true);

	// отображение звуков
	yield return StartCoroutine_Auto (RegSound());

	GlSingleton.I().Reg("ColorRing", Resources.Load("Effect/ColorSphere2_prefab"));
	GlSingleton.I().Reg("ColorRing1", Resources.Load("Effect/ColorSphere4_prefab"));
	// реестр музыки
	
	GlSingleton.I().Reg("MenuMusic", new SoundElement("MainMenu", 1f, 0f));
	GlSingleton.I().Reg("PuzzleMusic", new SoundElement("Puzzle", 1f, 0f));
	
	GlSingleton.I().Reg("GamePlayMusic1", new SoundElement("GamePlay1", 1f, 0f));
	GlSingleton.I().Reg("GamePlayMusic2", new SoundElement("GamePlay2", 1f, 0f));
	GlSingleton.I().Reg("GamePlayMusic3", new SoundElement("GamePlay3", 1f, 0f));
	GlSingleton.I().Reg("GamePlayMusic4", new SoundElement("GamePlay4", 1f, 0f));
	
	GlSingleton.I().Reg("GameFont", Resources.Load("Font/gameFont"));
	
	GameObject _BM = GameObject.Find("Backgrounds");
	// Components here and below are added by type name string.
	GlSingleton.I().Reg("BackgroundManager", _BM.AddComponent("BackgroundManager"));
	
	FaderShower fs = (FaderShower)RuntimeServices.Coerce(GlSingleton.I().Reg("FaderShower", centerScene.AddComponent("FaderShower")), typeof(FaderShower));

	GameObject _fade = (GameObject)RuntimeServices.Coerce(GlSingleton.I().Reg("FadePlane", GameObject.Find("FadePlane")), typeof(GameObject));
	GlSingleton.I().SetAlpha(_fade, 0f);
	// The y value 6.25f * -1 evaluates to -6.25, giving the local position (-5, -6.25, 2).
	_fade.transform.localPosition = new Vector3(-5, 6.25f * -1, 2);
	
	GameObject _obscureplane = (GameObject)RuntimeServices.Coerce(GlSingleton.I().Reg("ObscurePlane", GameObject.Find("ObscurePlane")), typeof(GameObject));
	_obscureplane.active = false;
	
	GameObject _rollpage = (GameObject)RuntimeServices.Coerce(GlSingleton.I().Reg("RollPage", GameObject.Find("RollPage")), typeof(GameObject));
	// RollPage is registered even when the lookup returns null, but RollRenderer is registered
	// only when the object exists.
	if (_rollpage) {
		// Lets the roll animation play even while the object is not visible.
		_rollpage.animation.animateOnlyIfVisible = false;
		GlSingleton.I().Reg("RollRenderer", _rollpage.GetComponentInChildren(typeof( SkinnedMeshRenderer)));
	}
	
	GameObject _menu = (GameObject)RuntimeServices.Coerce(GlSingleton.I().Reg("Menu", GameObject.Find("Menu")), typeof(GameObject));
	MenuManager _mm = (MenuManager)RuntimeServices.Coerce(GlSingleton.I().Reg("MenuManager", _menu.AddComponent("MenuManager")), typeof(MenuManager));

	// The active menu name is set before any menu is added to menuHash.
	_mm.menuActive = "MenuMain";
	
	GameObject _menusub = GameObject.Find("MenuMain");
	GameObject _menui = _menusub;
	
	ConfigMain _menustate = (ConfigMain)RuntimeServices.Coerce(GlSingleton.I().Reg("ConfigMain", _menusub.AddComponent("ConfigMain")), typeof(ConfigMain));

	// Each menu below follows one pattern: find the object by name, attach its Config component by
	// type name, and add a MenuElement to menuHash under the same key.
	_mm.menuHash.Add("MenuMain", new MenuElement(_menusub, new Vector2(1, 1), "Flip", new Vector2(10, 7.5F), false));

	// MenuMainAddTable gets a component and a menuHash entry only when the MoreGames setting is
	// true.
	if (GlSingleton.I().GetSettingsBoolean("MoreGames")) {
		_menusub = GameObject.Find("MenuMainAddTable");
		_menusub.AddComponent("ConfigMainAddTable");
		_mm.menuHash.Add("MenuMainAddTable", new MenuElement(_menusub, new Vector2(0, -1), "bounceLow", new Vector2(6, 3.5F), true));
	}
	
	_menusub = GameObject.Find("MenuOpt");
	_menusub.AddComponent("ConfigOpt");
	_mm.menuHash.Add("MenuOpt", new MenuElement(_menusub, new Vector2(0, 1), "springLow", new Vector2(6, 6), true));
	
	_menusub = GameObject.Find("MenuHelp");
	_menusub.AddComponent("ConfigHelp");
	_mm.menuHash.Add("MenuHelp", new MenuElement(_menusub, new Vector2(0, 1), "springLow", new Vector2(10, 7.5F), true));
	
	_menusub = GameObject.Find("MenuNewPl");
	GlSingleton.I().Reg("ConfigNewPl", _menusub.AddComponent("ConfigNewPl"));
	_mm.menuHash.Add("MenuNewPl", new MenuElement(_menusub, new Vector2(0, -1), "bounceLow", new Vector2(6, 3.5F), true));
	
	_menusub = GameObject.Find("MenuProfN");
	_menusub.AddComponent("ConfigProfN");
	_mm.menuHash.Add("MenuProfN", new MenuElement(_menusub, new Vector2(-1, 0), "easeOutQuint", new Vector2(6, 3.5F), true));

	_menusub = GameObject.Find("MenuProfD");
	_menusub.AddComponent("ConfigProfD");
	_mm.menuHash.Add("MenuProfD", new MenuElement(_menusub, new Vector2( 1, 0), "easeOutQuint", new Vector2(6, 4.1F), true));
	
	_menusub = GameObject.Find("MenuScor");
	_menusub.AddComponent("ConfigScor");
	_mm.menuHash.Add("MenuScor", new MenuElement(_menusub, new Vector2(1, 0), "easeOutQuint", new Vector2(10, 7.5F), true));
	
	_menusub = GameObject.Find("MenuQuit");
	_menusub.AddComponent("ConfigQuit");
	_mm.menuHash.Add("MenuQuit", new MenuElement(_menusub, new Vector2(0, -1), "bounceLow", new Vector2(6, 3.5F), true));
	
	_menusub = GameObject.Find("MenuAbort");
	_menusub.AddComponent("ConfigAbort");
	_mm.menuHash.Add("MenuAbort", new MenuElement(_menusub, new Vector2(0, -1), "bounceLow", new Vector2(5.5F, 5), true));
	
	_menusub = GameObject.Find("MenuLResult");
	_menusub.AddComponent("ConfigLResult");
	_mm.menuHash.Add("MenuLResult", new MenuElement(_menusub, new Vector2(0, 1), "springLow", new Vector2(6, 6.5F), true));
	
	// активный игрок
	_menusub = GameObject.Find("MenuProf");
	_menusub.AddComponent("ConfigProf");
	_mm.menuHash.Add("MenuProf", new MenuElement(_menusub, new Vector2(0, -1), "bounceLow", new Vector2(6, 5.5F), true));
	
	// аркады
	_menusub = GameObject.Find("MenuArcade");
	_menusub.AddComponent("ConfigArcade");
	_mm.menuHash.Add("MenuArcade", new MenuElement(_menusub, new Vector2(1, 1), "Fade", new Vector2(10, 7.5F), false));
    // Both arcade menus are passed to FaderShower.QuickFade right after being registered.
    fs.QuickFade(_menusub);
	// аркады замена
	_menusub = GameObject.Find("MenuArcadeM");
	_menusub.AddComponent("ConfigArcadeM");
	_mm.menuHash.Add("MenuArcadeM", new MenuElement(_menusub, new Vector2(1, 1), "Fade", new Vector2(10, 7.5F), false));
    fs.QuickFade(_menusub);
	
	// продолжить игру
	_menusub = GameObject.Find("MenuCont");
	_menusub.AddComponent("ConfigCont");
	_mm.menuHash.Add("MenuCont", new MenuElement(_menusub, new Vector2(0, -1), "bounceLow", new Vector2(6.5F, 3.5F), true));
	
	_menusub = GameObject.Find("MenuStory");
	_menusub.AddComponent("ConfigStory");
	_mm.menuHash.Add("MenuStory", new MenuElement(_menusub, new Vector2(1, -1), "Fade", new Vector2(10, 7.5F), false));
	
	_menusub = GameObject.Find("MenuContinueGame");
	_menusub.AddComponent("ConfigContinueGame");
	_mm.menuHash.Add("MenuContinueGame", new MenuElement(_menusub, new Vector2(1, 0), "easeOutQuint", new Vector2(5.5F, 4.7F), true));
	
	_menusub = GameObject.Find("MenuSelectDifficulty");
	_menusub.AddComponent("ConfigSelectDifficulty");
	_mm.menuHash.Add("MenuSelectDifficulty", new MenuElement(_menusub, new Vector2(1, 0), "easeOutQuint", new Vector2(8.2F, 6.2F), true));
	
	_menusub = GameObject.Find("MenuGameOver");
	_menusub.AddComponent("ConfigGameOver");
	_mm.menuHash.Add("MenuGameOver", new MenuElement(_menusub, new Vector2(0, 0), "Scale", new Vector2(7, 6.2F), true));
	
	_menusub = GameObject.Find("MenuConfirmNewGame");
	_menusub.AddComponent("ConfigConfirmNewGame");
	_mm.menuHash.Add("MenuConfirmNewGame", new MenuElement(_menusub, new Vector2(-1, 0), "easeOutQuint", new Vector2(9, 3.2F), true));
	
	// Элементы у коллайдер-менеджера
	_menusub = GameObject.Find("MenuReadyGo");
	// These four objects get components but no menuHash entry.
	_menusub.AddComponent("ConfigReadyGo");
	
	_menusub = GameObject.Find("MenuPerfectFly");
	_menusub.AddComponent("ConfigPerfectFly");
	
	_menusub = GameObject.Find("MenuTips");
	_menusub.AddComponent("ConfigTips");
	
	_menusub = GameObject.Find("MenuArcadeLock");
	_menusub.AddComponent("ConfigArcadeLock");
	
	_menusub = GameObject.Find("MainOutro/OutroAnchor");
	// The outro anchor is moved under Menu at local position (0, 50, 0) and keyed as StateOutro2;
	// if it is missing, an error is logged and Start carries on.
	if (_menusub) {
		_menusub.transform.parent = _menu.transform;
		_menusub.transform.localPosition = new Vector3(0, 50, 0);
		_menusub.AddComponent("ConfigOutro2");
		_mm.menuHash.Add("StateOutro2", new MenuElement(_menusub, new Vector2(1, 1), "Flip", new Vector2(10, 7.5F), false));
	} else {
		Debug.LogError("Not found GameObject MainOutro/OutroAnchor");
	}

	// Sent only after every menu component has been attached.
	Msg.Call("FillHallOfFame");

	// Not awaited; the GamePlay scene loads a frame later while the fade plane is deactivated and
	// MenuLoaded is set here.
	StartCoroutine_Auto (LoadGamePlay());
	_fade.active = false;
	
	GlSingleton.I().Set("MenuLoaded", true);
yield break; }

/// <summary>
/// Needs SoundUtils to be registered before Start reaches this point. Each yield null splits the
/// six registrations into three frames of two.
/// </summary>
public IEnumerator  RegSound (){
(GlSingleton.I().Get("SoundUtils") as SoundUtils).RegSoundElement("SoundTest", 1f, 0f);
(GlSingleton.I().Get("SoundUtils") as SoundUtils).RegSoundElement("EditSave", 1f, 0f);

yield return null;

(GlSingleton.I().Get("SoundUtils") as SoundUtils).RegSoundElement("Water", .3f, 0f);
(GlSingleton.I().Get("SoundUtils") as SoundUtils).RegSoundElement("Birds", .3f, 0f);

yield return null;

(GlSingleton.I().Get("SoundUtils") as SoundUtils).RegSoundElement("MDCharge", .7f, 0f);
(GlSingleton.I().Get("SoundUtils") as SoundUtils).RegSoundElement("MDMax", 1, 0f);

yield break; }

public IEnumerator  LoadGamePlay (){
yield return null;
// The scene is loaded additively, so the menu scene stays loaded.
Application.LoadLevelAdditive("GamePlay");
if (Stat.isLog)
	Debug.Log("Scene GamePlay loaded");
yield break; }

public IEnumerator LoadParam() {
    string _configLang = GlSingleton.I().GetSettingsString("Language");
    // Writing to sharedMaterial changes the texture for every renderer that uses this material.
    MeshRenderer _inst = (MeshRenderer)GameObject.Find("M_ReadyGo/Text_01").GetComponent("MeshRenderer");
    if (_inst)
        _inst.sharedMaterial.mainTexture = (Texture)RuntimeServices.Coerce(
            GlSingleton.I().Get( "M_TexT002" ) ,
            typeof ( Texture )
            );
    // The active player is loaded before the plists, one frame ahead of them.
    PlayerProp.LoadActivePlayer();
	yield return null;
	
    Hashtable _scenario = new Hashtable();
	string _fname =  pathApp + "/Load/Scenario.plist";
	// Waits in 0.1 s steps until LevelUtils reports that it is idle, so the two plist loads never
	// start while it is busy.
	while (LevelUtils.IsWork()) {
		yield return new WaitForSeconds (.1f);
	}
    // The LoadPlist coroutine runs on the LevelUtils component and is awaited, so _scenario is
    // registered only after that coroutine ends.
    yield return (GlSingleton.I().Get("LevelUtils") as LevelUtils).StartCoroutine_Auto(
        (GlSingleton.I().Get("LevelUtils") as LevelUtils).LoadPlist(_fname, _scenario));
	GlSingleton.I().Reg("Scenario", _scenario);
	if (Stat.isLog)
		Debug.Log("Loaded scenario: " + _fname);
    
    Hashtable _tips = new Hashtable();
	_fname =  pathApp + "/Load/Tips.plist";
	while (LevelUtils.IsWork()) {
		yield return new WaitForSeconds (.1f);
	}
    yield return (GlSingleton.I().Get("LevelUtils") as LevelUtils).StartCoroutine_Auto(
        (GlSingleton.I().Get("LevelUtils") as LevelUtils).LoadPlist(_fname, _tips));
	GlSingleton.I().Reg("Tips", _tips);
	if (Stat.isLog)
		Debug.Log("Loaded tips: " + _fname);

	yield break;
}

/// <summary>
/// Every butterfly gets the star particle prefab loaded in Awake.
/// </summary>
public GameObject  OneButterflyEffect (string bfname){
// Each call adds another ButterflyStars component, so calling this twice with the same name adds
// two.
GameObject _butery =  GameObject.Find(bfname);
ButterflyStars _bfsinstance = (ButterflyStars) _butery.AddComponent("ButterflyStars");
_bfsinstance.effect = starparticle as GameObject;
return _butery; }

public void  ButterClick (GameObject bf){
BoxCollider _bc = bf.AddComponent("BoxCollider") as BoxCollider;
// Gives the butterfly a 0.3-unit cubic collider so that it can receive clicks.
_bc.size = Vector3.one * 0.3f;
AudioSource _as = (AudioSource) bf.AddComponent("AudioSource");
_as.playOnAwake = false;
bf.AddComponent("Button_Click");
}

/// <summary>
/// After one frame, eleven butterflies get star effects, and of these only Butterfly15 is also made
/// clickable.
/// </summary>
public IEnumerator  ButterflyEffect (){
yield return null;
OneButterflyEffect("M_Main/Butterfly10");
OneButterflyEffect("M_Main/Butterfly11");
OneButterflyEffect("M_Main/Butterfly12");
OneButterflyEffect("M_Main/Butterfly13");
OneButterflyEffect("M_Main/Butterfly14");
GameObject _a15 = OneButterflyEffect("M_Main/Butterfly15");
ButterClick(_a15);
OneButterflyEffect("M_Main/Butterfly16");
OneButterflyEffect("M_Main/Butterfly17");
OneButterflyEffect("M_Main/Butterfly18");
OneButterflyEffect("M_Main/Butterfly22");
OneButterflyEffect("M_Main/Butterfly26");
yield break; }

public void Main (){
}
}
