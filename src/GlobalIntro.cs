/*
 * Drives game startup, from the first instance check to handing control to the game. Awake returns
 * early if another instance is running or the disc check is cancelled. Otherwise it loads
 * settings, config and texts into the GlSingleton registry, registers shared objects and sets the
 * screen resolution. Start then shows the splash screens, loads textures, loads the menu scene
 * additively and plays the intro animation, followed by the scripted character sequence in
 * ProgramAnimate. The coroutines coordinate through the splashDone, blackDone and prgAnim fields
 * and through registry flags such as HelpTextureLoaded and GamePlayLoaded. OnApplicationPause
 * mutes music, stops time and restores both around application pauses.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GlobalIntro : MonoBehaviour
{
	//declarations
	public string company = "ELVINEX Games";
	/// <summary>
	/// Awake appends " Survey" when the Survey setting is true, before the name is registered,
	/// passed to WinAPI.InitVar and used in the data folder path.
	/// </summary>
	public string game = "Season Match 3";
	/// <summary>
	/// Settings key that switches on the disc check in CheckMidera; LoadSettings stores false under
	/// it when Settings.plist lacks it.
	/// </summary>
	private string midera = "CheckNorravo";
	/// <summary>
	/// Default for the SplashPath setting, written only when Settings.plist has no such key.
	/// </summary>
	private string splashPath = "Load/Splash";
	/// <summary>
	/// Root "Intro" object found in Start; the intro coroutines test it after each wait and stop as
	/// soon as it no longer exists.
	/// </summary>
	public GameObject intro;
	/// <summary>
	/// Added to the skip button in Start; Start calls its StartGame at the very end if the
	/// component still exists.
	/// </summary>
	public IntroStart introstart;
	/// <summary>
	/// Scales intro timing: animation states play at 0.9 * 0.2 = 0.18, the timed phase lasts 25 /
	/// 0.9 ≈ 27.8 s and the clock tick waits 4.33333 / 0.9 ≈ 4.81 s.
	/// </summary>
	private float introSpeed = 0.9f;
	/// <summary>
	/// Written to Config as FullScreen only when Config lacks that key, then passed to ChangeRes in
	/// LoadConfigFirst.
	/// </summary>
	public bool fullScr = true;
	/// <summary>
	/// Written to Config as AsDesk only when Config lacks that key; the stored value, not this
	/// field, is what ChangeRes receives.
	/// </summary>
	public bool asDesk = true;
	/// <summary>
	/// Default for the SndEffect config key, used by LoadConfigSecond only when the key is missing.
	/// </summary>
	public float SoundVolumeEffect = 1f;
	/// <summary>
	/// Default for the SndMusic config key; on resume from pause the music volume is a sound
	/// element's ratio times this config value.
	/// </summary>
	public float SoundVolumeMusic = 0.5f;
	/// <summary>
	/// Found in Awake and registered as CenterIntro; LoadConfigFirst and Start add GraphicUtils,
	/// FileUtils, LevelUtils, SoundUtils and BackgroundMusicPlayer to it, so it must exist before
	/// LoadConfigFirst runs.
	/// </summary>
	public GameObject centerScene;
	/// <summary>
	/// TalkPers clears this and then polls until it becomes true; this class never sets it true,
	/// and ClickScript is given a reference to this instance.
	/// </summary>
	public bool mouseClick = false;
	/// <summary>
	/// Shows Splash1 during startup; after the splashes it is made transparent, moved to local z =
	/// -5.9 and given ClickScript.
	/// </summary>
	public GameObject clickplane;
	/// <summary>
	/// Index order follows CollectObjects: 0 Pers01_SQ, 1 January, 2 December, 3 Crow; TalkPers and
	/// ShowPers index this array and persicons with the same number.
	/// </summary>
	private GameObject[] persons = new GameObject[4];
	private GameObject[] persicons = new GameObject[4];
	/// <summary>
	/// Three lightning objects, each pushed 3 units along local z in CollectObjects.
	/// </summary>
	private GameObject[] lightnings = new GameObject[3];
	/// <summary>
	/// Index 0 is BG_Dark and index 1 is BG_Light; ProgramAnimate flickers index 1 on and off over
	/// index 0.
	/// </summary>
	private GameObject[] bgs = new GameObject[2];
	private GameObject textplane;
	/// <summary>
	/// Per-character text tables taken from Texts["Intro"], keyed by character name and then by the
	/// text number as a string.
	/// </summary>
	private Hashtable introtexts;
	/// <summary>
	/// Created by CreateText during ProgramAnimate and destroyed by DisableObjects if it exists.
	/// </summary>
	private GameObject perstext;
	private GameObject clickicon;
	/// <summary>
	/// Computed at field initialization; base folder for the splash, skip button, logo and menu
	/// text textures.
	/// </summary>
	private string pathApp = FileUtils.GetAppPath();
	/// <summary>
	/// Set in Awake from FileUtils.CheckDouble; when true, Awake returns before registering
	/// anything and Start stops at once.
	/// </summary>
	private bool doubleRun = false;
	/// <summary>
	/// Set only by CheckMidera when the player cancels the disc prompt. Both Awake and Start stop
	/// early on it.
	/// </summary>
	private bool wrongRun = false;
	/// <summary>
	/// True while ProgramAnimate runs; Start waits on it, and that wait also ends if intro
	/// disappears, since ProgramAnimate returns early without clearing it.
	/// </summary>
	private bool prgAnim = false;
	private GameObject buttonSkip;
	private GameObject logoObj;
	private GameObject logoObj2;
	/// <summary>
	/// Set by StayAndHideSplash after the Splash1 fade-out; Start polls it every 0.1 s.
	/// </summary>
	private bool splashDone;
	/// <summary>
	/// Set by StayAndHideSplash after the black plane is destroyed; Start polls it before clearing
	/// the click plane.
	/// </summary>
	private bool blackDone;
	private GameObject splash0Plane;
	/// <summary>
	/// Filled only by GetSplashList.
	/// </summary>
	private string[] splashList;
	/// <summary>
	/// Records that the pause handler itself sent TimeStop, so resume sends TimeStart only in that
	/// case.
	/// </summary>
	private bool imStopTime = false;
	/// <summary>
	/// Records that the pause handler muted the music, so resume fades it back only in that case.
	/// </summary>
	private bool imStopMusic = false;
	private bool pauseState = false;

	/// <summary>
	/// Collects full paths of files matching splash*.jpg directly inside &lt;app&gt;/branding. If
	/// the folder is missing, splashList keeps its previous value (null at first); IO errors are
	/// only logged.
	/// </summary>
	public void GetSplashList()
	{
		string dirPath = pathApp + "/branding/";
		string pattern = "splash*.jpg";
		try
		{
			if (Directory.Exists(dirPath))
			{
				splashList = Directory.GetFiles(dirPath, pattern, SearchOption.TopDirectoryOnly);
				if (Stat.isLog) Debug.Log("Splash count " + splashList.Length);
			}
		}
		catch (Exception e)
		{
			if (Stat.isLog) Debug.Log(e);
		}
	}

	/// <summary>
	/// Order matters here: settings load before the Survey suffix and CheckMidera read them,
	/// PlayerPropPath is registered before LoadCfg reads it, and centerScene is found before
	/// LoadConfigFirst adds GraphicUtils to it.
	/// </summary>
	public void Awake()
	{
		// Leaves before any registry entry is made; Start checks the same field and exits too.
		doubleRun = FileUtils.CheckDouble();
		if (doubleRun == true) return;
		GlSingleton cs = GlSingleton.I();
		LoadSettings();

		cs.Reg("Company", company);
		// The suffix goes on before Game is registered and before the window and data path use the
		// name, so every later use sees the same name.
		if (GlSingleton.I().GetSettingsBoolean("Survey")) game += " Survey";
		cs.Reg("Game", game);

		// Can block in a message-box loop and can set wrongRun and call Application.Quit; the
		// return below keeps the rest of Awake from running afterwards.
		CheckMidera();
		if (wrongRun == true) return;

		WinAPI.InitVar(game);
		WinAPI.SetWindowHook();

		cs.Reg("PlayerProp", PlayerProp.getInstance());
		// For example, with ApplicationData at D, the path is D/<company>/<game>; LoadCfg copies
		// the default Config.plist there on first run.
		string dirPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/" + company + "/" + game;
		cs.Reg("PlayerPropPath", dirPath);

		// Reg hands back the value it registered, which is cast back to keep a direct reference.
		centerScene = cs.Reg("CenterIntro", GameObject.Find("CenterIntro")) as GameObject;
		cs.Reg("Camera", Camera.main);
		cs.Reg("BackCamera", GameObject.Find("BackCamera"));
		LoadConfigFirst();
	}

	//start of splash texture load
	public IEnumerator LoadSplash1()
	{
		// Loads Splash1 at 1024x1024 into the click plane's shared material, fades the tint from
		// the black set in Start to white over 1 s, then starts StayAndHideSplash without waiting,
		// so Start resumes right after the fade-in.
		MeshRenderer meshRenderer = clickplane.GetComponent("MeshRenderer") as MeshRenderer;
		if (meshRenderer)
		{
			string filePath = pathApp + "/Load/Splash/Splash1.jpg";
			TextureLoadParam tep = new TextureLoadParam(filePath, 1024, 1024);
			(GlSingleton.I().Get("FileUtils") as FileUtils).LoadTexture(tep);
			meshRenderer.sharedMaterial.mainTexture = tep.tex;
			if (Stat.isLog) Debug.Log("Loaded splash texture: " + filePath);
		}

		if (Stat.isLog) Debug.Log("|Start splash fade in|: " + Time.time);
		// Tweening the tint to white brings the texture up from black to full brightness.
		iTween.colorTo(clickplane, new Hashtable { { "time", 1.0f }, { "color", Color.white } });
		yield return new WaitForSeconds(1.0f);
		if (Stat.isLog) Debug.Log("|End splash fade in|: " + Time.time);
		StartCoroutine(StayAndHideSplash());
	}

	public IEnumerator StayAndHideSplash()
	{
		// Keeps the splash fully visible for 1.5 s before checking whether the help textures are
		// ready.
		yield return new WaitForSeconds(1.5f);

		// HelpTextureLoaded is set at the end of LoadHelpTextures, which Start reaches through
		// LoadConfigSecond; there is no timeout.
		while (GlSingleton.I().GetBoolean("HelpTextureLoaded") != true)
			yield return new WaitForSeconds(0.1f);
		if (Stat.isLog) Debug.Log("|Start splash fade out|: " + Time.time);

		// Splash0Plane is made fully opaque at the moment the click plane starts fading out.
		GlSingleton.I().SetAlpha(splash0Plane, 1);

		iTween.fadeTo(clickplane, new Hashtable { { "time", 1.0f }, { "alpha", 0.0f } });

		yield return new WaitForSeconds(1.0f);
		// Releases Start's first wait, after which Start registers music and loads the menu scene.
		splashDone = true;
		if (Stat.isLog) Debug.Log("|Send splash is done|: " + Time.time);

		// Start resets GamePlayLoaded to false; this loop waits until other code sets it true.
		while (GlSingleton.I().GetBoolean("GamePlayLoaded") != true)
			yield return new WaitForSeconds(0.1f);
		if (Stat.isLog) Debug.Log("|Start black fade out|: " + Time.time);

		iTween.fadeTo(splash0Plane, new Hashtable { { "time", 1.0f }, { "alpha", 0.0f } });
		Msg.Call("ShowCustomCursor");

		yield return new WaitForSeconds(1.0f);
		// Alpha is forced to 0 after the 1 s tween so the plane is fully transparent even if the
		// tween has not quite finished.
		GlSingleton.I().SetAlpha(splash0Plane, 0);
		MeshRenderer meshRenderer = splash0Plane.GetComponent("MeshRenderer") as MeshRenderer;
		if (meshRenderer)
		{
			// Destroying the plane does not free a texture assigned to its material, so the
			// texture is destroyed and the reference cleared first.
			Destroy(meshRenderer.sharedMaterial.mainTexture);
			meshRenderer.sharedMaterial.mainTexture = null;
			if (Stat.isLog) Debug.Log("Splash0 texture destroyed");
		}
		Destroy(splash0Plane);
		// Releases Start's second wait, which clears the click plane and begins the intro
		// animation.
		blackDone = true;
		if (Stat.isLog) Debug.Log("|Send black is done|: " + Time.time);
	}
	//end of splash texture load

	public IEnumerator ClockSound()
	{
		yield return new WaitForSeconds(4.33333f / introSpeed);
		// Skips the sound if the intro was removed during the wait.
		if (!intro) yield break;
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(intro, "ClockTickSound");
	}

	/// <summary>
	/// After 1.5 s the skip button, hidden in Start, is activated at alpha 0, faded in over 1 s and
	/// given IntroMouseOver.
	/// </summary>
	public IEnumerator ShowSkip()
	{
		yield return new WaitForSeconds(1.5f);
		buttonSkip.active = true;
		InitAlpha(buttonSkip, 0);
		iTween.fadeTo(buttonSkip, new Hashtable { { "alpha", 1.0f }, { "time", 1.0f } });
		IntroMouseOver script = buttonSkip.AddComponent("IntroMouseOver") as IntroMouseOver;
	}

	/// <summary>
	/// Registers sound elements with ratio 1; the yield splits the work over two frames.
	/// </summary>
	public IEnumerator RegSound1()
	{
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).RegSoundElement("ButtonOver", 1.0f, 0f);
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).RegSoundElement("ButtonClick", 1.0f, 0f);
		yield return null;
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).RegSoundElement("ClockTick", 1.0f, 0f);
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).RegSoundElement("PersAppearance", 1.0f, 0f);
	}

	/// <summary>
	/// Registers the remaining intro sounds, including all seven voice lines that TalkPers plays;
	/// CrowMagic gets ratio 0.5.
	/// </summary>
	public IEnumerator RegSound2()
	{
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).RegSoundElement("Thunder1", 1.0f, 0f);
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).RegSoundElement("Thunder2", 1.0f, 0f);
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).RegSoundElement("PersAppearanceOut", 1.0f, 0f);
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).RegSoundElement("CrowMagic", 0.5f, 0f);
		yield return null;
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).RegSoundElement("IntroVoice01", 1.0f, 0f);
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).RegSoundElement("IntroVoice02", 1.0f, 0f);
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).RegSoundElement("IntroVoice03", 1.0f, 0f);
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).RegSoundElement("IntroVoice04", 1.0f, 0f);
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).RegSoundElement("IntroVoice05", 1.0f, 0f);
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).RegSoundElement("IntroVoice06", 1.0f, 0f);
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).RegSoundElement("IntroVoice07", 1.0f, 0f);
	}

	/// <summary>
	/// Changes only the alpha of renderer.material, which gives each object its own material
	/// instance, unlike the sharedMaterial used for textures; the object needs a renderer.
	/// </summary>
	public void InitAlpha(GameObject obj, float alpha)
	{
		Color color = obj.renderer.material.color;
		color.a = alpha;
		obj.renderer.material.color = color;
	}

	/// <summary>
	/// One loop of 4 covers persons and persicons, while the cnt &lt; 3 and cnt &lt; 2 checks limit
	/// lightnings and bgs to their 3 and 2 entries. Each object is deactivated and its alpha reset
	/// to 1.
	/// </summary>
	public void DisableObjects()
	{
		for (int cnt = 0; cnt < 4; cnt++)
		{
			persons[cnt].active = false;
			InitAlpha(persons[cnt], 1);
			persicons[cnt].active = false;
			InitAlpha(persicons[cnt], 1);
			if (cnt < 3)
			{
				lightnings[cnt].active = false;
				InitAlpha(lightnings[cnt], 1);
			}
			if (cnt < 2)
			{
				bgs[cnt].active = false;
				InitAlpha(bgs[cnt], 1);
			}
		}
		textplane.active = false;
		InitAlpha(textplane, 1);
		clickicon.active = false;
		InitAlpha(clickicon, 1);
		// perstext does not exist until CreateText runs, hence the check.
		if (perstext) Destroy(perstext);
	}

	/// <summary>
	/// Finds the intro objects by path and fills the arrays. A missing object leaves null and the
	/// next dereference throws, so the scene must contain every named path.
	/// </summary>
	public void CollectObjects()
	{
		persons[0] = GameObject.Find("Intro/Pers01_SQ");
		persons[1] = GameObject.Find("Intro/Pers02_January");
		persons[2] = GameObject.Find("Intro/Pers03_December");
		persons[3] = GameObject.Find("Intro/Pers04_Crow");

		Vector3 tmp;
		// Each lightning is pushed 3 units along its local z.
		lightnings[0] = GameObject.Find("Intro/Lightning1");
		tmp = lightnings[0].transform.localPosition;
		tmp.z = tmp.z + 3;
		lightnings[0].transform.localPosition = tmp;

		lightnings[1] = GameObject.Find("Intro/Lightning2");
		tmp = lightnings[1].transform.localPosition;
		tmp.z = tmp.z + 3;
		lightnings[1].transform.localPosition = tmp;

		lightnings[2] = GameObject.Find("Intro/Lightning3");
		tmp = lightnings[2].transform.localPosition;
		tmp.z = tmp.z + 3;
		lightnings[2].transform.localPosition = tmp;

		bgs[0] = GameObject.Find("Intro/BG_Dark");
		bgs[1] = GameObject.Find("Intro/BG_Light");

		textplane = GameObject.Find("Intro/TextPlane");
		// Gives the text plane an AudioSource that stays silent until something plays on it.
		textplane.AddComponent("AudioSource");
		textplane.audio.playOnAwake = false;

		persicons[0] = GameObject.Find("Intro/PersIcon01_SW");
		persicons[1] = GameObject.Find("Intro/PersIcon02_January");
		persicons[2] = GameObject.Find("Intro/PersIcon03_December");
		persicons[3] = GameObject.Find("Intro/PersIcon04_Crow");

		clickicon = GameObject.Find("Intro/Mouse");

		// Must run after every array slot is filled, because DisableObjects dereferences each
		// entry.
		DisableObjects();

		//find all objects and add alpha shrink script
		Component[] objs = intro.GetComponentsInChildren(typeof(Transform));
		GameObject childObj = null;
		foreach (Component comp in objs)
		{
			childObj = comp.gameObject;
			// ShrinkAlpha goes on every child with a renderer except names starting with Star or
			// Pine; Start then broadcasts StartShrinkAlpha.
			if (
				(!childObj.name.StartsWith("Star"))
				&& (!childObj.name.StartsWith("Pine"))
				&& (childObj.renderer != null)
			   )
			{
				childObj.AddComponent("ShrinkAlpha");
			}
			// Logo objects get LogoParticles in addition to any ShrinkAlpha.
			if (childObj.name.StartsWith("Logo"))
			{
				childObj.AddComponent("LogoParticles");
			}
			// Only the object named exactly GalbeTo gets this extra particle component.
			if (childObj.name == "GalbeTo")
			{
				childObj.AddComponent("ElvinexParticles");
			}
		}
	}

	/// <summary>
	/// In a built player this returns the folder above the data folder; in the editor it returns
	/// the data folder itself; on any other platform it returns ".". LoadSettings, LoadCfg and
	/// LoadTexts build their paths on it.
	/// </summary>
	public string GetAppPath()
	{
		if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
			return Application.dataPath + "/..";
		else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
			return Application.dataPath;
		else
			return ".";
	}

	/// <summary>
	/// Config defaults are written only for missing keys, so saved choices survive. It then loads
	/// the localized textures and the help textures synchronously. Start must have found
	/// splash0Plane, buttonSkip, logoObj and logoObj2 first.
	/// </summary>
	public void LoadConfigSecond()
	{
		if (!GlSingleton.I().ContConfig("SndEffect")) GlSingleton.I().SetConfig("SndEffect", SoundVolumeEffect);
		if (!GlSingleton.I().ContConfig("SndMusic")) GlSingleton.I().SetConfig("SndMusic", SoundVolumeMusic);
		if (!GlSingleton.I().ContConfig("CustomCursor")) GlSingleton.I().SetConfig("CustomCursor", false);
		if (!GlSingleton.I().ContConfig("ShowTips")) GlSingleton.I().SetConfig("ShowTips", true);

		// Language always has a value, because LoadSettings defaults it to "Eng".
		string lang = GlSingleton.I().GetSettingsString("Language");
		TextureLoadParam tep = null;
		MeshRenderer meshRenderer = splash0Plane.GetComponent("MeshRenderer") as MeshRenderer;
		string filePath;
		if (meshRenderer)
		{
			filePath = pathApp + "/Load/Splash/Splash0.jpg";
			tep = new TextureLoadParam(filePath, 1024, 1024);
			(GlSingleton.I().Get("FileUtils") as FileUtils).LoadTexture(tep);
			meshRenderer.sharedMaterial.mainTexture = tep.tex;
			if (Stat.isLog) Debug.Log("Loaded splash0 texture: " + filePath);
		}

		meshRenderer = buttonSkip.GetComponent("MeshRenderer") as MeshRenderer;
		if (meshRenderer)
		{
			// With Language "Eng" this is <app>/Load/Text/Eng/M_TexT001.png.
			filePath = pathApp + "/Load/Text/" + lang + "/M_TexT001.png";
			tep = new TextureLoadParam(filePath, 1024, 1024);
			(GlSingleton.I().Get("FileUtils") as FileUtils).LoadTexture(tep);
			meshRenderer.sharedMaterial.mainTexture = tep.tex;
			if (Stat.isLog) Debug.Log("Loaded menu text texture: " + filePath);
		}

		MeshRenderer logoRenderer = logoObj.GetComponent("MeshRenderer") as MeshRenderer;
		if (logoRenderer)
		{
			filePath = pathApp + "/Load/Text/" + lang + "/M_TexT_Logo.png";
			// One 1024x512 texture is shared by both logo objects; the second gets it only when
			// the first has a renderer.
			tep = new TextureLoadParam(filePath, 1024, 512);
			(GlSingleton.I().Get("FileUtils") as FileUtils).LoadTexture(tep);
			logoRenderer.sharedMaterial.mainTexture = tep.tex;
			logoRenderer = logoObj2.GetComponent("MeshRenderer") as MeshRenderer;
			if (logoRenderer) logoRenderer.sharedMaterial.mainTexture = tep.tex;
			if (Stat.isLog) Debug.Log("Loaded logo texture: " + filePath);
		}

		// Loaded without a renderer check and registered under M_TexT002 for other code to fetch.
		filePath = pathApp + "/Load/Text/" + lang + "/M_TexT002.png";
		tep = new TextureLoadParam(filePath, 1024, 1024);
		(GlSingleton.I().Get("FileUtils") as FileUtils).LoadTexture(tep);
		GlSingleton.I().Reg("M_TexT002", tep.tex);
		if (Stat.isLog) Debug.Log("Loaded menu text texture: " + filePath);

		// Must run last, because its final flag lets StayAndHideSplash start the splash fade-out.
		LoadHelpTextures();
	}

	/// <summary>
	/// cnt 0 to 3 loads M_TexT_Help001.png to M_TexT_Help004.png and registers them as HelpTexture0
	/// to HelpTexture3. HelpTextureLoaded is set only after all four are loaded.
	/// </summary>
	public void LoadHelpTextures()
	{
		string lang = GlSingleton.I().GetSettingsString("Language");
		string filePath = null;
		for (int cnt = 0; cnt < 4; cnt++)
		{
			// For cnt 0 in "Eng": <app>/Load/Text/Eng/M_TexT_Help001.png.
			filePath = FileUtils.GetAppPath() + "/Load/Text/" + lang + "/M_TexT_Help00" + (cnt + 1).ToString() + ".png";
			if (Stat.isLog) Debug.Log("Start load help texture: " + filePath);
			TextureLoadParam tep = new TextureLoadParam(filePath, 1024, 1024);
			(GlSingleton.I().Get("FileUtils") as FileUtils).LoadTexture(tep);
			if (Stat.isLog) Debug.Log("Loaded help texture: " + filePath);
			GlSingleton.I().Reg("HelpTexture" + cnt, tep.tex);
		}
		GlSingleton.I().Set("HelpTextureLoaded", true);
	}

	/// <summary>
	/// Builds the centred SpriteText that shows character lines. It is parented beside persicons[1]
	/// with fixed local placement and starts empty; SetText fills it later.
	/// </summary>
	public void CreateText()
	{
		SpriteTextMesh textMesh = null;
		perstext = new SpriteText("Introtext", false);
		perstext.transform.parent = persicons[1].transform.parent;
		perstext.transform.localPosition = new Vector3(0 - 0.3449406f, 0 - 3.03294f, 4.346161f);
		perstext.transform.localScale = new Vector3(0.635f, 1.524f, 2.54f);
		textMesh = perstext.GetComponent("SpriteTextMesh") as SpriteTextMesh;
		textMesh.CharacterSize = 0.21f;
		textMesh.SpriteFont = GlSingleton.I().GetGF();
		// A negative value pulls the characters slightly closer together.
		textMesh.letterSpacing = 0 - 0.01f;
		textMesh.anchor = TextAnchor.MiddleCenter;
		textMesh.alignment = TextAlignment.Center;
		textMesh.Text = string.Empty;
	}

	/// <summary>
	/// The number becomes the string key, for example 2 becomes "2". An unknown character name
	/// leaves the text unchanged; a missing number passes null to GlSingleton.SetText.
	/// </summary>
	public void SetText(string pers, int num)
	{
		Hashtable persTexts = null;
		string key = Convert.ToString(num);
		persTexts = introtexts[pers] as Hashtable;
		if (persTexts != null) GlSingleton.I().SetText(perstext, persTexts[key] as string);
	}

	/// <summary>
	/// Switches emission on every legacy ParticleEmitter under obj, obj's own included; this stops
	/// new particles but leaves existing ones in place.
	/// </summary>
	public void ParticlesEnable(GameObject obj, bool state)
	{
		Component[] emitters = obj.GetComponentsInChildren(typeof(ParticleEmitter));
		foreach (Component emitter in emitters)
			((ParticleEmitter)emitter).emit = state;
	}

	/// <summary>
	/// Plays on the intro's AudioSource, which Start adds before the animation begins.
	/// </summary>
	public void PlaySound(string nm)
	{
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(intro, nm);
	}

	/// <summary>
	/// Unity runs Start as a coroutine. It waits on StayAndHideSplash through the two flags and
	/// ends by handing control to IntroStart.
	/// </summary>
	public IEnumerator Start()
	{
		if (doubleRun) yield break;
		if (wrongRun) yield break;

		//0. define vars
		GlSingleton cs = GlSingleton.I();

		// The intro holds the pause state at 0 and blocks buttons and Escape.
		GlSingleton.I().Reg("AppPause", 0);
		GlSingleton.I().Set("ButtonsBusy", true);
		GlSingleton.I().Reg("EscBusy", true);

		// Must come before LoadSplash1 and LoadConfigSecond, which both fetch FileUtils from the
		// registry.
		cs.Reg("FileUtils", centerScene.AddComponent("FileUtils"));

		clickplane = GameObject.Find("IntroAnchor/IntroClickPlane");
		// Black start colour that LoadSplash1 tweens to white.
		GlSingleton.I().SetMatColor(clickplane, Color.black);
		splash0Plane = GameObject.Find("IntroAnchor/Splash0Plane");
		// Reset here, before StayAndHideSplash can set them.
		splashDone = false;
		blackDone = false;

		GlSingleton.I().Reg("MenuLoaded", false);
		GlSingleton.I().Reg("HelpTextureLoaded", false);
		// GamePlayLoaded starts false here, and StayAndHideSplash waits for it to become true.
		GlSingleton.I().ReReg("GamePlayLoaded", false);
		GlSingleton.I().ReReg("FadeBlack", false);

		//1. do load of special splash texture
		yield return StartCoroutine(LoadSplash1());

		//3. disable mouse click to skip animation
		intro = GameObject.Find("Intro");
		// Needs intro found first; the StartShrinkAlpha broadcast right after reaches the
		// ShrinkAlpha components added here.
		CollectObjects();
		Msg.Call("StartShrinkAlpha");
		buttonSkip = GameObject.Find("IntroAnchor/Button_Skip");
		// Stays hidden until ShowSkip activates it.
		buttonSkip.active = false;
		introstart = buttonSkip.AddComponent("IntroStart") as IntroStart;
		introstart.intro = intro;

		logoObj = GameObject.Find("Intro/Group_1/Logo01");
		logoObj2 = GameObject.Find("Intro/Group_1/Logo03");

		cs.Reg("LevelUtils", centerScene.AddComponent("LevelUtils"));
		cs.Reg("SoundUtils", centerScene.AddComponent("SoundUtils"));

		// Loads synchronously while Splash1 is still shown; it depends on the objects found just
		// above.
		LoadConfigSecond();

		while (splashDone == false) yield return new WaitForSeconds(0.1f);
		if (Stat.isLog) Debug.Log("|Receive splash is done|: " + Time.time);

		GameObject v = GameObject.Find("MainIntro/Text_Version");
		// Shows the Build setting, which LoadSettings always fills.
		GlSingleton.I().SetText(v, GlSingleton.I().GetSettingsString("Build"));

		cs.Reg("MusicObjects", new Hashtable());
		// centerScene is listed as a music object with an empty value.
		cs.GetHashtable("MusicObjects").Add(centerScene, "");
		cs.Reg("BackgroundMusicPlayer", centerScene.AddComponent("BackgroundMusicPlayer"));
		cs.Reg("IntroMusic1", new SoundElement("Intro1", 1f, 0f));
		cs.Reg("IntroMusic2", new SoundElement("Intro2", 1f, 0f));

		yield return StartCoroutine(RegSound1());

		// The AudioSource used by PlaySound and ClockSound.
		intro.AddComponent("AudioSource");
		intro.audio.playOnAwake = false;
		// Every animation state gets 0.9 * 0.2 = 0.18 speed.
		foreach (AnimationState au in intro.animation)
			au.speed = introSpeed * 0.2f;

		// Additive loading keeps the intro scene and this object alive.
		Application.LoadLevelAdditive("MenuSM3");
		if (Stat.isLog) Debug.Log("Scene MenuSM3 loaded");

		while (blackDone == false) yield return new WaitForSeconds(0.1f);
		if (Stat.isLog) Debug.Log("|Receive black is done|: " + Time.time);

		// After the black plane is gone, the click plane becomes transparent and its Splash1
		// texture is freed.
		GlSingleton.I().SetAlpha(clickplane, 0);
		MeshRenderer meshRenderer = clickplane.GetComponent("MeshRenderer") as MeshRenderer;
		if (meshRenderer)
		{
			Destroy(meshRenderer.sharedMaterial.mainTexture);
			meshRenderer.sharedMaterial.mainTexture = null;
			if (Stat.isLog) Debug.Log("Splash texture destroyed");
		}

		// Despite the name, the value is applied to local z.
		float startX = 0 - 5.9f;
		Vector3 tmp = clickplane.transform.localPosition;
		tmp.z = startX;
		clickplane.transform.localPosition = tmp;

		// The click plane can now reach this instance and its mouseClick flag.
		ClickScript ipc = clickplane.AddComponent("ClickScript") as ClickScript;
		ipc.glintro = this;
		BackgroundMusicPlayer msp = GlSingleton.I().Get("BackgroundMusicPlayer") as BackgroundMusicPlayer;
		msp.Go("IntroMusic1");
		intro.animation.Play();

		// With introSpeed 0.9 the timed phase ends about 27.8 s from now, unless the intro object
		// disappears first.
		float endTime = Time.time + 25 / introSpeed;
		StartCoroutine(ClockSound());
		StartCoroutine(ShowSkip());
		StartCoroutine(RegSound2());
		while (intro && (Time.time < endTime)) yield return new WaitForSeconds(0.1f);

		// The scripted part runs only if the intro still exists; starting it by name lets it be
		// stopped by name.
		if (intro)
		{
			intro.animation.Stop();

			//do program animation
			StartCoroutine("ProgramAnimate");
			while (intro && prgAnim) yield return new WaitForSeconds(0.1f);
		}

		// Reached both after a complete intro and after the intro object disappears.
		if (introstart) introstart.StartGame();
	}

	/// <summary>
	/// The effect copies the person's transform and mesh and sits 1 unit further along z. After 0.3
	/// s the person fades in over 1.5 s; 1 s later emission stops and the effect is destroyed after
	/// another 1.5 s.
	/// </summary>
	public IEnumerator ShowPers(int persnum)
	{
		PlaySound("PersAppearanceSound");
		GameObject effObj = null;
		effObj = Instantiate(Resources.Load("Effect/MagicAppear4_prefab")) as GameObject;

		effObj.transform.parent = persons[persnum].transform.parent;
		effObj.transform.localPosition = persons[persnum].transform.localPosition;
		effObj.transform.rotation = persons[persnum].transform.rotation;
		effObj.transform.localScale = persons[persnum].transform.localScale;

		MeshFilter mf1 = effObj.GetComponent("MeshFilter") as MeshFilter;
		MeshFilter mf2 = persons[persnum].GetComponent("MeshFilter") as MeshFilter;
		// The effect takes on the person's shape by using the same mesh.
		mf1.mesh = mf2.sharedMesh;

		float deltapos = effObj.transform.localPosition.z + 1;
		Vector3 tmp = effObj.transform.localPosition;
		tmp.z = deltapos;
		effObj.transform.localPosition = tmp;
		ParticlesEnable(effObj, true);

		yield return new WaitForSeconds(0.3f);
		if (!intro) yield break;
		persons[persnum].active = true;
		InitAlpha(persons[persnum], 0);
		iTween.fadeTo(persons[persnum], new Hashtable { { "alpha", 1.0f }, { "time", 1.5f } });
		yield return new WaitForSeconds(1);

		if (!intro) yield break;
		ParticlesEnable(effObj, false);
		Destroy(effObj, 1.5f);
	}

	/// <summary>
	/// Same pattern for the crow, without copying scale or mesh. includeChildren false fades only
	/// the crow, not the effects that ProgramAnimate attaches under it.
	/// </summary>
	public IEnumerator HideCrow()
	{
		GameObject effObj = null;
		effObj = Instantiate(Resources.Load("Effect/MagicAppear13_prefab")) as GameObject;
		effObj.transform.parent = persons[3].transform.parent;
		effObj.transform.localPosition = persons[3].transform.localPosition;
		effObj.transform.rotation = persons[3].transform.rotation;
		float deltapos = effObj.transform.localPosition.z + 1;
		Vector3 tmp = effObj.transform.localPosition;
		tmp.z = deltapos;
		effObj.transform.localPosition = tmp;
		ParticlesEnable(effObj, true);

		yield return new WaitForSeconds(0.3f);
		if (!intro) yield break;

		// The fade to 0 begins 0.3 s after the particles start.
		iTween.fadeTo(persons[3], new Hashtable { { "alpha", 0f }, { "time", 1.5f }, { "includeChildren", false } });
		yield return new WaitForSeconds(1);

		if (!intro) yield break;
		ParticlesEnable(effObj, false);
		Destroy(effObj, 1.5f);
	}

	/// <summary>
	/// Like ShowPers but for any object with a MeshFilter. It emits for emittime seconds, then
	/// stops, and the object is destroyed 2.5 s later.
	/// </summary>
	public IEnumerator ParticleMeshEffect(GameObject obj, float emittime)
	{
		GameObject effObj = null;
		effObj = Instantiate(Resources.Load("Effect/MagicAppear14_prefab")) as GameObject;

		effObj.transform.parent = obj.transform.parent;
		effObj.transform.localPosition = obj.transform.localPosition;
		effObj.transform.rotation = obj.transform.rotation;
		effObj.transform.localScale = obj.transform.localScale;

		MeshFilter mf1 = effObj.GetComponent("MeshFilter") as MeshFilter;
		MeshFilter mf2 = obj.GetComponent("MeshFilter") as MeshFilter;
		mf1.mesh = mf2.sharedMesh;

		float deltapos = effObj.transform.localPosition.z + 1;
		Vector3 tmp = effObj.transform.localPosition;
		tmp.z = deltapos;
		effObj.transform.localPosition = tmp;
		ParticlesEnable(effObj, true);

		yield return new WaitForSeconds(emittime);

		if (!intro) yield break;
		ParticlesEnable(effObj, false);
		Destroy(effObj, 2.5f);
	}

	/// <summary>
	/// Character numbers map to text keys: 0 SnowQueen, 1 January, 2 December, 3 Crow; any other
	/// number leaves the key empty. The voice name is built from voicenum, so 4 gives
	/// IntroVoice04Sound.
	/// </summary>
	public IEnumerator TalkPers(int persnum, int textnum, int voicenum)
	{
		string pers = String.Empty;
		int tmp = persnum;
		if (tmp == 0) pers = "SnowQueen";
		else if (tmp == 1) pers = "January";
		else if (tmp == 2) pers = "December";
		else if (tmp == 3) pers = "Crow";

		persicons[persnum].active = true;
		InitAlpha(persicons[persnum], 0);
		// The icon fades in while the voice and text start in the same frame.
		iTween.fadeTo(persicons[persnum], new Hashtable { { "alpha", 1.0f }, { "time", 1.0f } });

		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(persons[persnum], "IntroVoice0" + voicenum + "Sound");

		SetText(pers, textnum);
		InitAlpha(perstext, 0);
		iTween.fadeTo(perstext, new Hashtable { { "alpha", 1.0f }, { "time", 1.0f } });

		// Particles trace the text mesh for 1.5 s as it appears.
		StartCoroutine(ParticleMeshEffect(perstext, 1.5f));
		yield return new WaitForSeconds(1.5f);
		if (!intro) yield break;

		clickicon.active = true;
		InitAlpha(clickicon, 0);
		iTween.fadeTo(clickicon, new Hashtable { { "alpha", 1.0f }, { "time", 0.5f } });

		yield return new WaitForSeconds(0.5f);
		if (!intro) yield break;

		// Cleared right before the wait, so a click while the line is still appearing does not
		// count.
		mouseClick = false;
		while (intro && (mouseClick == false))
			yield return new WaitForSeconds(0.01f);

		if (!intro) yield break;

		// A voice still playing is faded to 0 over 0.5 s before the icons fade out.
		if (persons[persnum].audio)
		{
			if (persons[persnum].audio.isPlaying)
			{
				SoundUtils ssu = GlSingleton.I().Get("SoundUtils") as SoundUtils;
				ssu.StartCoroutine(ssu.FadeInOut(persons[persnum].audio, 0f, 0.5f));
			}
		}

		iTween.fadeTo(persicons[persnum], new Hashtable { { "alpha", 0f }, { "time", 0.5f } });
		iTween.fadeTo(clickicon, new Hashtable { { "alpha", 0f }, { "time", 0.5f } });
		iTween.fadeTo(perstext, new Hashtable { { "alpha", 0f }, { "time", 0.5f } });
		// Waits for the 0.5 s fade-outs so the next line starts on a clear screen.
		yield return new WaitForSeconds(0.5f);
	}

	/// <summary>
	/// Plays Thunder2 on an AudioSource added to the dark background, then flickers a lightning
	/// object for about 1 s.
	/// </summary>
	public IEnumerator Lightning()
	{
		bgs[0].AddComponent("AudioSource");
		bgs[0].audio.playOnAwake = false;
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(bgs[0], "Thunder2Sound");

		float endTime = Time.time + 1.0f;
		// 99 is outside the pick range, so the first pick never matches it.
		int oldInd = 99;
		int ind = 99;
		while (Time.time < endTime)
		{
			while (ind == oldInd) ind = UnityEngine.Random.Range(0, 2);
			oldInd = ind;
			lightnings[ind].active = true;
			yield return new WaitForSeconds(0.1f * UnityEngine.Random.value);
			if (!intro) yield break;
			lightnings[ind].active = false;
			yield return new WaitForSeconds(0.1f * UnityEngine.Random.value);
			if (!intro) yield break;
		}
	}

	/// <summary>
	/// The explosion effect sits at a fixed spot beside the dark background and emits from its
	/// prefab's own setting. After 1 s emission stops, and the effect is destroyed 2 s later.
	/// </summary>
	public IEnumerator Explode()
	{
		GameObject effObj = null;
		effObj = Instantiate(Resources.Load("Effect/MagicAppear10_prefab")) as GameObject;
		effObj.transform.parent = bgs[0].transform.parent;
		effObj.transform.localPosition = new Vector3(0.09359737f, 0 - 0.5859518f, 2f);

		yield return new WaitForSeconds(1.0f);

		if (!intro) yield break;
		ParticlesEnable(effObj, false);
		Destroy(effObj, 2.0f);
	}

	/// <summary>
	/// Scripted sequence after the timed animation. Every wait is followed by an intro check, and
	/// prgAnim is cleared only on the full run.
	/// </summary>
	public IEnumerator ProgramAnimate()
	{
		prgAnim = true;

		GameObject effObj = null;
		effObj = Instantiate(Resources.Load("Effect/MagicAppear12_prefab")) as GameObject;
		effObj.transform.parent = intro.transform;
		effObj.transform.localPosition = new Vector3(0.1871185f, 0 - 1.397508f, 0 - 8.780273f);
		ParticlesEnable(effObj, true);

		if (!intro) yield break;
		yield return StartCoroutine(ShowPers(2));
		if (!intro) yield break;
		yield return new WaitForSeconds(1);
		if (!intro) yield break;
		yield return StartCoroutine(ShowPers(1));

		if (!intro) yield break;
		// LoadTexts registers Texts only when Texts.plist exists; otherwise this waits until the
		// intro object is gone.
		while (intro && (GlSingleton.I().Cont("Texts") != true))
			yield return new WaitForSeconds(0.01f);
		if (!intro) yield break;
		introtexts = GlSingleton.I().GetHashtable("Texts")["Intro"] as Hashtable;
		CreateText();

		textplane.active = true;
		// Despite the name, this sets local x.
		float startX = 0.007f;
		Vector3 tmp = textplane.transform.localPosition;
		tmp.x = startX;
		textplane.transform.localPosition = tmp;
		InitAlpha(textplane, 0);
		iTween.fadeTo(textplane, new Hashtable { { "alpha", 1.0f }, { "time", 1.0f } });

		yield return new WaitForSeconds(0.5f);
		if (!intro) yield break;
		// Each call is (character, text number, voice number); here December, January and December
		// speak voices 1 to 3.
		yield return StartCoroutine(TalkPers(2, 0, 1));
		if (!intro) yield break;
		yield return StartCoroutine(TalkPers(1, 0, 2));
		if (!intro) yield break;
		yield return StartCoroutine(TalkPers(2, 1, 3));

		if (!intro) yield break;
		// The Snow Queen appears and speaks voice 4.
		yield return StartCoroutine(ShowPers(0));
		if (!intro) yield break;
		yield return new WaitForSeconds(0.5f);
		if (!intro) yield break;
		yield return StartCoroutine(TalkPers(0, 0, 4));

		if (!intro) yield break;
		BackgroundMusicPlayer msp = GlSingleton.I().Get("BackgroundMusicPlayer") as BackgroundMusicPlayer;
		float oldVol = msp.gameObject.audio.volume;
		// Background music fades to 0 before the dark scene.
		msp.StartCoroutine(msp.FadeInOut(msp.gameObject.audio, 0));

		bgs[0].active = true;
		InitAlpha(bgs[0], 0);
		iTween.fadeTo(bgs[0], new Hashtable { { "alpha", 1.0f }, { "time", 1.5f } });

		// January and December turn gray over 1.5 s while the dark background fades in.
		iTween.colorTo(persons[1], new Hashtable { { "color", Color.gray }, { "time", 1.5f } });
		iTween.colorTo(persons[2], new Hashtable { { "color", Color.gray }, { "time", 1.5f } });
		yield return new WaitForSeconds(1.5f);
		if (!intro) yield break;

		//set two needed renders as invisible
		int startZ = 0 - 7;
		tmp = persons[1].transform.localPosition;
		tmp.z = startZ;
		persons[1].transform.localPosition = tmp;

		startZ = 0 - 7;
		tmp = persons[2].transform.localPosition;
		tmp.z = startZ;
		persons[2].transform.localPosition = tmp;

		//start 3 secs lightning
		PlaySound("Thunder1Sound");
		// Each half-cycle waits 0 to 0.2 s at random, about 0.2 s per cycle on average, so this 3
		// s flicker runs about 15 cycles.
		float endTime = Time.time + 3.0f;
		while (Time.time < endTime)
		{
			bgs[1].active = true;
			yield return new WaitForSeconds(0.2f * UnityEngine.Random.value);
			if (!intro) yield break;
			bgs[1].active = false;
			yield return new WaitForSeconds(0.2f * UnityEngine.Random.value);
			if (!intro) yield break;
		}

		//hide sq
		iTween.fadeTo(persons[0], new Hashtable { { "alpha", 0f }, { "time", 1.0f } });

		// Lightning runs alongside; the explosion starts 0.5 s later and the crow fades in.
		StartCoroutine(Lightning());
		yield return new WaitForSeconds(0.5f);
		if (!intro) yield break;
		StartCoroutine(Explode());

		persons[3].active = true;
		InitAlpha(persons[3], 0);
		iTween.fadeTo(persons[3], new Hashtable { { "alpha", 1.0f }, { "time", 1.0f } });
		yield return new WaitForSeconds(1.5f);

		if (!intro) yield break;

		// The second music track starts just before the crow's line (voice 5).
		msp.Go("IntroMusic2");
		yield return StartCoroutine(TalkPers(3, 0, 5));
		if (!intro) yield break;

		//after appear crow animation
		PlaySound("CrowMagicSound");
		GameObject effObj2 = null;
		effObj2 = Instantiate(Resources.Load("Effect/MagicAppear7_prefab")) as GameObject;
		effObj2.transform.parent = persons[3].transform;
		effObj2.transform.localPosition = new Vector3(0 - 0.03553203f, 0 - 0.5f, 1.116634f);

		// The second effect is a clone of the first, placed slightly to the side under the crow.
		GameObject effObj3 = Instantiate(effObj2, effObj2.transform.position, effObj2.transform.rotation) as GameObject;
		effObj3.transform.parent = persons[3].transform;
		effObj3.transform.localPosition = new Vector3(0.06328797f, 0 - 0.5f, 1.131574f);

		effObj2.particleEmitter.emit = true;
		effObj3.particleEmitter.emit = true;

		Vector3 pos1 = new Vector3(0 - 0.5250711f, 0 - 0.5f, 0.6936755f);
		Vector3 pos2 = new Vector3(0.6967885f, 0 - 0.5f, 0.7500481f);
		// The two effects move apart to pos1 and pos2 over 0.8 s.
		iTween.moveTo(effObj2, new Hashtable { { "position", pos1 }, { "time", 0.8f } });
		iTween.moveTo(effObj3, new Hashtable { { "position", pos2 }, { "time", 0.8f } });

		yield return new WaitForSeconds(1.5f);

		if (!intro) yield break;

		PlaySound("PersAppearanceOutSound");
		// The clone takes its rotation from the prefab asset and is then placed under the crow.
		GameObject effExtra = Resources.Load("Effect/MagicAppear8_prefab") as GameObject;
		GameObject effExtraClone = Instantiate(effExtra) as GameObject;
		effExtraClone.transform.rotation = effExtra.transform.rotation;
		effExtraClone.transform.parent = persons[3].transform;
		effExtraClone.transform.localPosition = new Vector3(0 - 0.5250711f, 1.6f, 0.6936755f);

		GameObject effExtraClone2 = Instantiate(effExtraClone, effExtraClone.transform.position, effExtraClone.transform.rotation) as GameObject;
		effExtraClone2.transform.parent = persons[3].transform;
		effExtraClone2.transform.localPosition = new Vector3(0.6967885f, 1.6f, 0.7500481f);

		effObj2.particleEmitter.emit = false;
		effObj3.particleEmitter.emit = false;
		Destroy(effObj2, 1.5f);
		Destroy(effObj3, 1.5f);

		effExtraClone.particleEmitter.emit = true;
		effExtraClone2.particleEmitter.emit = true;

		// January and December fade out while the new effects emit.
		iTween.fadeTo(persons[1], new Hashtable { { "alpha", 0f }, { "time", 1.5f } });
		iTween.fadeTo(persons[2], new Hashtable { { "alpha", 0f }, { "time", 1.5f } });
		yield return new WaitForSeconds(0.8f);

		if (!intro) yield break;
		effExtraClone.particleEmitter.emit = false;
		effExtraClone2.particleEmitter.emit = false;
		Destroy(effExtraClone, 2.0f);
		Destroy(effExtraClone2, 2.0f);

		PlaySound("Thunder1Sound");
		// HideCrow runs while the second 3 s flicker plays.
		StartCoroutine(HideCrow());

		endTime = Time.time + 3.0f;
		while (Time.time < endTime)
		{
			bgs[1].active = true;
			yield return new WaitForSeconds(0.2f * UnityEngine.Random.value);
			if (!intro) yield break;
			bgs[1].active = false;
			yield return new WaitForSeconds(0.2f * UnityEngine.Random.value);
			if (!intro) yield break;
		}
		// The dark background fades out, then the Snow Queen returns and speaks voices 6 and 7.
		iTween.fadeTo(bgs[0], new Hashtable { { "alpha", 0f }, { "time", 1.0f } });
		yield return new WaitForSeconds(1);

		if (!intro) yield break;
		persons[0].active = true;
		InitAlpha(persons[0], 0);
		iTween.fadeTo(persons[0], new Hashtable { { "alpha", 1.0f }, { "time", 1.0f } });
		yield return new WaitForSeconds(1);
		if (!intro) yield break;

		yield return StartCoroutine(TalkPers(0, 1, 6));

		if (!intro) yield break;
		yield return StartCoroutine(TalkPers(0, 2, 7));

		if (!intro) yield break;
		// Fading the Snow Queen out and clearing prgAnim releases Start to call StartGame.
		iTween.fadeTo(persons[0], new Hashtable { { "alpha", 0f }, { "time", 0.5f } });
		iTween.fadeTo(textplane, new Hashtable { { "alpha", 1.0f }, { "time", 0.5f } });

		if (Stat.isLog) Debug.Log("End intro program animation");
		prgAnim = false;
	}

	/// <summary>
	/// AppPause is 99 while this handler runs, then 1 when paused or 0 when resumed.
	/// </summary>
	public void OnApplicationPause(bool state)
	{
		WinAPI.appPauseState = state;
		GlSingleton.I().Set("AppPause", 99);
		if (state)
		{
			if (Stat.isLog) Debug.Log("Application paused on");
		}
		else if (Stat.isLog) Debug.Log("Application paused off");

		bool timeEnabled = false;
		// Time counts as running only when a registered TimeManager has timeenable set.
		if (GlSingleton.I().Cont("TimeManager") && (GlSingleton.I().Get("TimeManager") as TimeManager).timeenable) timeEnabled = true;

		MenuManager menuManager = null;
		if (GlSingleton.I().Cont("MenuManager"))
		{
			menuManager = GlSingleton.I().Get("MenuManager") as MenuManager;
			// ConfigMain.PauseAll is called only while MainMenu is the active main menu.
			if (menuManager && menuManager.CheckActiveMain("MainMenu") && GlSingleton.I().Cont("ConfigMain"))
			{
				ConfigMain configMain = GlSingleton.I().Get("ConfigMain") as ConfigMain;
				if (configMain) configMain.PauseAll(state);
			}
		}

		BackgroundMusicPlayer musicPlayer = null;
		if (GlSingleton.I().Cont("BackgroundMusicPlayer")) musicPlayer = GlSingleton.I().Get("BackgroundMusicPlayer") as BackgroundMusicPlayer;

		if (state)
		{
			// The system cursor is shown for the pause.
			if (!Screen.showCursor) Screen.showCursor = true;
			if (timeEnabled)
			{
				Msg.Call("TimeStop");
				imStopTime = true;
			}
			if (musicPlayer)
			{
				// Music is muted only if it is playing and audible, and that fact is recorded for
				// resume.
				if (musicPlayer.gameObject.audio.isPlaying && musicPlayer.gameObject.audio.volume != 0f)
				{
					musicPlayer.gameObject.audio.volume = 0f;
					imStopMusic = true;
				}
			}
			else if (Stat.isLog) Debug.Log("Not found BackgroundMusicPlayer");

			// The quick-abort prompt is shown only in GamePlay with no modal open, time running,
			// no level loading and MagicDevice off, and only when CurrentGamePlay is 0.
			if (menuManager && menuManager.CheckActiveMain("GamePlay") && menuManager.CheckActiveModal(string.Empty))
			{
				if (timeEnabled
					&& (!GlSingleton.I().Cont("LevelOnLoad") || !GlSingleton.I().GetBoolean("LevelOnLoad"))
					&& (!GlSingleton.I().Cont("MagicDevice") || !GlSingleton.I().GetBoolean("MagicDevice")))
				{
					int currentGamePlay = GlSingleton.I().GetInt("CurrentGamePlay");
					if (currentGamePlay == 0) menuManager.ShowAbortQuick();
				}
			}
			GlSingleton.I().Set("AppPause", 1);
		}
		else
		{
			// The restored volume is the element's ratio times SndMusic; for example, ratio 1 with
			// SndMusic 0.5 fades back to 0.5.
			if (imStopMusic)
			{
				imStopMusic = false;
				if (musicPlayer)
				{
					if (GlSingleton.I().Cont(musicPlayer.musName) && GlSingleton.I().ContConfig("SndMusic"))
					{
						SoundElement element = GlSingleton.I().GetSE(musicPlayer.musName);
						if (element != null)
							musicPlayer.StartCoroutine(musicPlayer.FadeIn(musicPlayer.gameObject.audio, element.ratio * GlSingleton.I().GetConfigFloat("SndMusic")));
						else if (Stat.isLog) Debug.Log("Not found sound element " + musicPlayer.musName + " in singleton");
					}
					else if (Stat.isLog) Debug.Log("Not found music " + musicPlayer.musName + " or option param SndMusic in singleton");
				}
				else if (Stat.isLog) Debug.Log("Not found BackgroundMusicPlayer");
			}
			if (imStopTime)
			{
				imStopTime = false;
				Msg.Call("TimeStart");
			}
			GlSingleton.I().Set("AppPause", 0);
			// The system cursor is hidden again only when the custom cursor is enabled in config
			// and its texture has loaded.
			if (GlSingleton.I().Cont("Config")
				&& GlSingleton.I().GetConfig().Contains("CustomCursor")
				&& GlSingleton.I().GetConfigBoolean("CustomCursor")
				&& GlSingleton.I().Cont("CursorTextureLoaded")
				&& GlSingleton.I().GetBoolean("CursorTextureLoaded"))
			{
				if (Stat.isLog) Debug.Log(".......Disable system cursor on pause off");
				Screen.showCursor = false;
			}
		}
	}

	/// <summary>
	/// Missing keys get defaults, so later reads always find Debug, Build, Language, Survey,
	/// MoreGames, Zenrivo, the midera key and SplashPath. Without a Settings.plist file no
	/// "Settings" table is registered before the defaults are set.
	/// </summary>
	public void LoadSettings()
	{
		// Settings.plist is read from the application folder, not from the user data folder.
		string filePath = GetAppPath() + "/Load/Settings.plist";
		Hashtable settings = new Hashtable();
		if (File.Exists(filePath))
		{
			string error = PListSerializer.LoadPlistFromFile(filePath, settings);
			// A parse error is logged, but the table is still registered with whatever entries
			// were read.
			if (error != string.Empty) Debug.LogError(error);
			GlSingleton.I().Reg("Settings", settings);
		}

		if (!GlSingleton.I().ContSettings("Debug")) GlSingleton.I().SetSettings("Debug", false);
		// In the editor logging is always on; elsewhere the Debug setting decides.
		if (Application.isEditor) Stat.isLog = true;
		else Stat.isLog = GlSingleton.I().GetSettingsBoolean("Debug");
		if (Stat.isLog) Debug.Log("############             Debuging enabled             ############");

		if (!GlSingleton.I().ContSettings("Build")) GlSingleton.I().SetSettings("Build", "v 1.99");
		if (Stat.isLog) Debug.Log("Build version: " + GlSingleton.I().GetSettingsString("Build"));

		if (!GlSingleton.I().ContSettings("Language")) GlSingleton.I().SetSettings("Language", "Eng");
		if (Stat.isLog) Debug.Log("Language: " + GlSingleton.I().GetSettingsString("Language"));

		if (!GlSingleton.I().ContSettings("Survey")) GlSingleton.I().SetSettings("Survey", false);
		if (GlSingleton.I().GetSettingsBoolean("Survey"))
		{
			if (Stat.isLog) Debug.Log("Survey enabled");
			if (GlSingleton.I().ContSettings("SurveyUrl") && Stat.isLog) Debug.Log("Survey URL: " + GlSingleton.I().GetSettingsString("SurveyUrl"));
		}

		if (!GlSingleton.I().ContSettings("MoreGames")) GlSingleton.I().SetSettings("MoreGames", false);
		if (GlSingleton.I().GetSettingsBoolean("MoreGames"))
		{
			if (Stat.isLog) Debug.Log("MoreGames button enabled");
			if (GlSingleton.I().ContSettings("MoreGamesUrl01") && Stat.isLog) Debug.Log("MoreGames Url01: " + GlSingleton.I().GetSettingsString("MoreGamesUrl01"));
			if (GlSingleton.I().ContSettings("MoreGamesUrl02") && Stat.isLog) Debug.Log("MoreGames Url02: " + GlSingleton.I().GetSettingsString("MoreGamesUrl02"));
		}

		if (!GlSingleton.I().ContSettings("Zenrivo")) GlSingleton.I().SetSettings("Zenrivo", false);
		if (GlSingleton.I().GetSettingsBoolean("Zenrivo"))
		{
			if (Stat.isLog) Debug.Log("ixviRen button enabled");
			if (GlSingleton.I().ContSettings("ZenrivoUrl") && Stat.isLog) Debug.Log("ixviRen URL: " + GlSingleton.I().GetSettingsString("ZenrivoUrl"));
		}

		// Uses the value of midera as the key, so CheckMidera reads the same entry.
		if (!GlSingleton.I().ContSettings(midera)) GlSingleton.I().SetSettings(midera, false);
		if (GlSingleton.I().GetSettingsBoolean(midera) && Stat.isLog) Debug.Log("Check Midera enabled");

		if (!GlSingleton.I().ContSettings("SplashPath")) GlSingleton.I().SetSettings("SplashPath", splashPath);
		if (Stat.isLog) Debug.Log("SplashPath: " + GlSingleton.I().GetSettingsString("SplashPath"));
	}

	public void LoadConfigFirst()
	{
		// The config is loaded before the defaults are filled, so saved values win; texts load
		// here so ProgramAnimate can later find them.
		LoadCfg();
		LoadTexts();
		if (!GlSingleton.I().GetConfig().Contains("FullScreen")) GlSingleton.I().SetConfig("FullScreen", fullScr);
		if (!GlSingleton.I().GetConfig().Contains("AsDesk")) GlSingleton.I().SetConfig("AsDesk", asDesk);
		GraphicUtils graphicUtils = GlSingleton.I().Reg("GraphicUtils", centerScene.AddComponent("GraphicUtils")) as GraphicUtils;
		// The resolution change runs as a coroutine on GraphicUtils using the values now stored in
		// Config.
		graphicUtils.StartCoroutine(graphicUtils.ChangeRes(GlSingleton.I().GetConfigBoolean("FullScreen"), false, GlSingleton.I().GetConfigBoolean("AsDesk")));
	}

	public void LoadCfg()
	{
		string cfgPath = GlSingleton.I().GetString("PlayerPropPath") + "/Config.plist";
		string appPath = GetAppPath();
		// On first run the default Config.plist from the application folder is copied into the
		// user data folder; an existing copy is never replaced.
		if (!File.Exists(cfgPath))
		{
			File.Copy(appPath + "/Load/Config.plist", cfgPath, true);
			if (Stat.isLog) Debug.Log("Copy " + appPath + "/Load/Config.plist to " + cfgPath);
		}
		if (Stat.isLog) Debug.Log("Load config: " + cfgPath);
		Hashtable config = new Hashtable();
		string error = PListSerializer.LoadPlistFromFile(cfgPath, config);
		// As with settings, an error is logged and the partly filled table is still registered.
		if (error != string.Empty) Debug.LogError(error);
		GlSingleton.I().Reg("Config", config);
	}

	public void LoadTexts()
	{
		string lang = GlSingleton.I().GetSettingsString("Language");
		string textsPath = GetAppPath() + "/Load/Text/" + lang + "/Texts.plist";
		Hashtable texts = new Hashtable();
		// A missing file leaves Texts unregistered, and ProgramAnimate waits on that key.
		if (File.Exists(textsPath))
		{
			string error = PListSerializer.LoadPlistFromFile(textsPath, texts);
			if (error != string.Empty) Debug.LogError(error);
			GlSingleton.I().Reg("Texts", texts);
			if (texts.Contains("MenuTexts"))
			{
				Hashtable menuTexts = texts["MenuTexts"] as Hashtable;
				// The window title is set only when MenuTexts holds a Title entry.
				if (menuTexts.Contains("Title"))
				{
					string title = menuTexts["Title"] as string;
					WinAPI.SetTitle(title);
				}
			}
		}
	}

	/// <summary>
	/// Runs only when the midera setting is true. It loops until autorun.ini is found on a disc
	/// drive or the player answers Cancel. Cancel sets wrongRun and quits.
	/// </summary>
	public void CheckMidera()
	{
		if (GlSingleton.I().GetSettingsBoolean(midera))
		{
			string lang = GlSingleton.I().GetSettingsString("Language");
			// In Russian mode the window title is replaced with a fixed title.
			if (lang == "Rus") WinAPI.SetTitle("Времена Года 3: Проклятье Ведьмы-Вороны");
			// result stays 0 while looping; 2 means autorun.ini was found, 1 means the player
			// cancelled.
			int result = 0;
			while (result == 0)
			{
				if (WinAPI.CheckFileOnCD("autorun.ini"))
				{
					result = 2;
					break;
				}
				// Any answer other than Cancel goes round to check the drive again.
				MessageBoxResult answer = WinAPI.MessageBox(IntPtr.Zero, "Пожалуйста, поместите диск с игрой" + "\n" + "Времена Года 3: Проклятье Ведьмы-Вороны" + "\n" + "в CD/DVD привод.", "Диск не найден!", 21);
				if (answer == MessageBoxResult.Cancel)
				{
					wrongRun = true;
					result = 1;
					break;
				}
			}
			// Only the cancel path quits; wrongRun, set just above, makes Awake and Start stop.
			if (result == 1)
			{
				if (Stat.isLog) Debug.Log("Check Midera no valid and cancel");
				Application.Quit();
			}
		}
	}
}
