/*
 * Runs the story screen between levels. It loads a numbered story config into a shared table,
 * shows one or two pages of character art and text with fades and particles, handles the treasure
 * chest and its artefacts, and starts the story level when Play is pressed. The PlayStoryEvent
 * message enters through DoPlayStoryEvent, which picks either LoadStory followed by Go, or
 * OutroLoad followed by OutroGo, from the player's last story level. Go and OutroGo read the
 * `hash` table that the load step fills. They also read the `texts` table, which LoadText caches
 * once the global "Texts" entry exists. Cheat keys in Update step through configs with Swither,
 * which loads first and then shows the config only if the file existed.
 */
using System;
using System.Collections;
using System.IO;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;
using Object = UnityEngine.Object;

/// <summary>
/// Story menu controller. Collect wires up the scene objects once in Start, and the message
/// listeners are attached only while the component is enabled.
/// </summary>
[Serializable]
public class ConfigStory : MonoBehaviour
{
	private GlSingleton GI = GlSingleton.I();

	/// <summary>
	/// Eleven artefact objects inside the chest, filled by Collect from Artifact02 to Artifact12.
	/// The field is static, so every instance shares it.
	/// </summary>
	public static GameObject[] goArt = new GameObject[11];

	/// <summary>
	/// Story level at which each episode starts. Episode i covers levels nEpis[i] to nEpis[i+1]-1,
	/// and 182 is the level that UpDown and Swither treat as the outro.
	/// </summary>
	public static int[] nEpis = new[]
	{
		1, 12, 24, 38, 54, 70, 86, 102, 118, 134, 150, 166, 182
	};

	private MenuManager mm;

	private GameObject goStory;

	private GameObject textStory;

	/// <summary>
	/// Fifteen character objects, added in the order of pStrings. Every index used later assumes
	/// all fifteen were found; if one is missing, the later entries shift down.
	/// </summary>
	private Array pArray = new Array();

	private Array idolArray = new Array();

	private Array effArray = new Array();

	private Button_PlayStoryGame bPlay;

	private GameObject goPlay;

	private GameObject goBorder;

	private GameObject goNext;

	private GameObject goClickPlane;

	private GameObject coffer;

	/// <summary>
	/// Whether the loaded config has the chest (HasCoffer). Go makes the chest clickable only when
	/// this is set.
	/// </summary>
	private bool bCoffer;

	private GameObject[] artParticles = new GameObject[11];

	private AnimationState aOpen;

	/// <summary>
	/// True from the start of the open animation until the close animation ends. While it is set,
	/// PlayGame refuses to start the level.
	/// </summary>
	public bool bOpen;

	/// <summary>
	/// Set to 1 once the open animation has finished and back to 0 as soon as closing begins.
	/// </summary>
	public int cofop;

	private AnimationState aClose;

	private GameObject goGoffUp;

	private GameObject goGoffDown;

	private GameObject goGoffKey;

	private GameObject goGoffClose;

	private Hashtable texts;

	private string pathStory = "/Load/Story/";

	/// <summary>
	/// Table filled by LoadPlist from the current config. Keys read here are Pers0/1, Story0/1,
	/// Background, Music, PersCol, HasCoffer and Artefacts.
	/// </summary>
	private Hashtable hash = new Hashtable();

	/// <summary>
	/// Name suffix for each entry of pArray, combined with a two-digit index in Collect.
	/// </summary>
	private string[] pStrings =
	{
		"Crow", "SQ", "January", "February", "March", "April", "May", "June", "July", "August",
		"September", "October", "November", "December", "Asterisk"
	};

	/// <summary>
	/// Number of pages in the current config: 1 shows Play at once, 2 shows Next first. Change sets
	/// it to 1 when moving to the second page.
	/// </summary>
	private int persCol;

	/// <summary>
	/// Set to 1 when Change leaves a two-page config, so that ReloadText redraws page 1 instead of
	/// page 0. ReloadText clears it again.
	/// </summary>
	private int oldPersCol;

	/// <summary>
	/// Number of the config last loaded, which is 182 during the outro. Used by the cheat
	/// navigation and the level label.
	/// </summary>
	private int currConfig;

	/// <summary>
	/// Result of the last LoadStory or OutroLoad, false if the config file did not exist.
	/// </summary>
	private bool cfgLoaded;

	private int nStr = 4;

	private GameObject goTextLevel;

	/// <summary>
	/// Raised by OutroGo while it waits on a page and cleared by Change, which is what moves the
	/// outro to its next page.
	/// </summary>
	private bool bOutro;

	/// <summary>
	/// Two icon objects that OutroGo shows in turn. LoadStory hides both.
	/// </summary>
	private GameObject[] icons = new GameObject[2];

	private bool secondPage;

	/// <summary>
	/// When set, ParticleMeshEffect stops emitting before its time runs out. ParticleMeshEffect
	/// clears it again whenever it starts.
	/// </summary>
	private bool stopParticles;

	/// <summary>
	/// Character shown by the latest Go, which PlayGame hides after the gameplay window opens.
	/// </summary>
	private int currPers;

	public GameObject spiral;

	public GameObject star;

	private GameObject starClone;

	private GameObject maEffect;

	/// <summary>
	/// True while OutroGo is running. It blocks the Space cheat from restarting the page sequence
	/// partway through the outro.
	/// </summary>
	public bool outroEnabledState1;

	/// <summary>
	/// Interface names for the Play button and for the click plane that acts as Next. They are used
	/// as targets of InterfaceEvent.
	/// </summary>
	public string[] listStartInterface = {"iStoryPlay", "iStoryNext"};

	/// <summary>
	/// Keeps DoPlayStoryEvent from starting a second load while one story screen is active.
	/// PlayGame and OutroLoad reset it.
	/// </summary>
	private bool playStoryInPlay;

	/// <summary>
	/// Loads the spiral and star prefabs that DoSpiral and DoStar instantiate.
	/// </summary>
	public void Awake()
	{
		spiral = (GameObject) Resources.Load("Effect/FX_GeneralParticles02_prefab");

		star = (GameObject) Resources.Load("Effect/SnowStar6_prefab");
	}

	/// <summary>
	/// Collect must run first, because it fills the object fields and pArray that every later
	/// method indexes. LoadText then polls until the text table exists.
	/// </summary>
	public void Start()
	{
		Collect();
		StartCoroutine(LoadText());
	}

	public void Update()
	{
		// MenuManager is looked up from the global registry again on every frame rather than kept
		// from Start.
		mm = (MenuManager)RuntimeServices.Coerce(GlSingleton.I().Get("MenuManager"), typeof(MenuManager));

		if (Interface.CheckActive(gameObject))
		{
			if (mm.CheckActiveMain("MenuStory"))
			{
				if (!GlSingleton.I().GetBoolean("ButtonsBusy"))
				{
					// The navigation keys work only when CheatMode is non-zero, this menu is the
					// active main window and no button action is in progress.
					if (GlSingleton.I().GetInt("CheatMode") != 0)
					{
						if (Input.GetKeyDown(KeyCode.PageDown))
						{
							UpDown(1);
						}

						if (Input.GetKeyDown(KeyCode.PageUp))
						{
							UpDown(-1);
						}

						if (Input.GetKeyDown(KeyCode.End))
						{
							Epis(1);
						}

						if (Input.GetKeyDown(KeyCode.Home))
						{
							Epis(-1);
						}

						// Reloads the language text file and redraws the current page, except
						// while the outro sequence owns the screen.
						if (Input.GetKeyDown(KeyCode.Space))
						{
							if (!outroEnabledState1) StartCoroutine(ReloadText());
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Every listener added here is removed in OnDisable with the same delegate, so the two lists
	/// must be kept in step.
	/// </summary>
	public void OnEnable()
	{
		Msg.AddListener("EditCheatOn", TextLevel);
		Msg.AddListener("EditCheatOff", TextLevel);
		Msg.AddListener(gameObject, "InterfaceState", (MsgDelegate1) InterfaceState);
		Msg.AddListener("ForcedHide", ForcedHide);
		Msg.AddListener("PlayStoryEvent", (MsgDelegate2) PlayStoryEvent);
		Msg.AddListener("RetryStoryGame", RetryStoryGame);
	}

	public void OnDisable()
	{
		Msg.RemoveListener("EditCheatOn", TextLevel);
		Msg.RemoveListener("EditCheatOff", TextLevel);
		Msg.RemoveListener(gameObject, "InterfaceState", (MsgDelegate1) InterfaceState);
		Msg.RemoveListener("ForcedHide", ForcedHide);
		Msg.RemoveListener("PlayStoryEvent", (MsgDelegate2) PlayStoryEvent);
		Msg.RemoveListener("RetryStoryGame", RetryStoryGame);
	}

	/// <summary>
	/// Passes the incoming state on to the Play interface and always switches off the Next click
	/// plane.
	/// </summary>
	public void InterfaceState(object st)
	{
		Msg.Call("InterfaceEvent", "ConfigStory", listStartInterface[0], st);
		Msg.Call("InterfaceEvent", "ConfigStory", listStartInterface[1], 0);
	}

	/// <summary>
	/// Stops emission on the latest text particle effect and clears particles that are already
	/// alive, so the effect disappears at once instead of fading out.
	/// </summary>
	public void ForcedHide()
	{
		if (maEffect)
		{
			foreach (ParticleEmitter particleEmitter in maEffect.GetComponentsInChildren(typeof (ParticleEmitter)))
			{
				particleEmitter.emit = false;
				if (!particleEmitter.emit)
				{
					particleEmitter.ClearParticles();
				}
			}
		}
	}

	public void PlayStoryEvent(object flip, object useSound)
	{
		DoPlayStoryEvent(RuntimeServices.UnboxBoolean(flip), RuntimeServices.UnboxBoolean(useSound));
	}

	/// <summary>
	/// Marks buttons busy at once, even when a story load is already running and the rest of the
	/// method is skipped.
	/// </summary>
	public void DoPlayStoryEvent(bool flip, bool useSound)
	{
		GlSingleton.I().Set("ButtonsBusy", true);
		GlSingleton.I().ReReg("StoryButtonsBusy", true);

		// Only the first call after a reset starts loading. PlayGame and OutroLoad clear the flag
		// again.
		if (!playStoryInPlay)
		{
			playStoryInPlay = true;

			if (useSound)
			{
				(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(gameObject, "ButtonClickSound");
			}

			MenuManager menuManager = (MenuManager) RuntimeServices.Coerce(GlSingleton.I().Get("MenuManager"), typeof (MenuManager));
			var lastLevel = Convert.ToInt32(GlSingleton.I().Player().GetLastLevel("Story"));

			// A last level below 182 is an ordinary story config; 182 or above plays the outro
			// instead.
			if (lastLevel < 182)
			{
				// LoadStory, the window change and Go are all started without waiting on each
				// other. Go polls LevelUtils.IsWork before it reads `hash`.
				StartCoroutine(LoadStory(lastLevel, flip));

				if (flip)
				{
					menuManager.StartCoroutine(menuManager.ShowWindow2("MenuStory", "Flip"));
				}
				else
				{
					menuManager.StartCoroutine(menuManager.ShowWindow("MenuStory"));
				}

				GlSingleton.I().ReReg("GameType", "Story");
				StartCoroutine(Go(0));
			}
			else
			{
				// Same window handling as the story branch, but OutroLoad loads config 182 and
				// OutroGo runs the scripted ending.
				StartCoroutine(OutroLoad(flip));

				if (flip)
				{
					menuManager.StartCoroutine(menuManager.ShowWindow2("MenuStory", "Flip"));
				}
				else
				{
					menuManager.StartCoroutine(menuManager.ShowWindow("MenuStory"));
				}

				GlSingleton.I().ReReg("GameType", "Story");
				StartCoroutine(OutroGo());
			}
		}
	}

	/// <summary>
	/// In cheat mode shows the current config number on the level label; otherwise hides the label.
	/// </summary>
	public void TextLevel()
	{
		if (GlSingleton.I().GetInt("CheatMode") != 0)
		{
			goTextLevel.renderer.enabled = true;
			GI.SetText(goTextLevel, currConfig.ToString());
		}
		else
		{
			goTextLevel.renderer.enabled = false;
		}
	}

	/// <summary>
	/// Clears the shared text table in place, reloads it from
	/// Load/Text/&lt;Language&gt;/Texts.plist under the app path, then redraws a page.
	/// </summary>
	public IEnumerator ReloadText()
	{
		Hashtable textTable = GlSingleton.I().GetHashtable("Texts");
		textTable.Clear();

		string path =
			FileUtils.GetAppPath() + "/Load/Text/" + GlSingleton.I().GetSettingsString("Language") + "/Texts.plist";

		yield return
			(GlSingleton.I().Get("LevelUtils") as LevelUtils).StartCoroutine(
				(GlSingleton.I().Get("LevelUtils") as LevelUtils).LoadPlist(path, textTable));

		// If Change left a two-page config, page 1 is redrawn; otherwise page 0 is.
		if (oldPersCol == 1)
		{
			oldPersCol = 0;
			StartCoroutine(Go(1));
		}
		else
		{
			StartCoroutine(Go(0));
		}
	}

	/// <summary>
	/// Steps the config number by n and stays within 1 to 181. For example, from 181 with n = 1 the
	/// target 182 fails the check and nothing happens.
	/// </summary>
	public void UpDown(int n)
	{
		int temp = currConfig + n;

		if (temp < nEpis[0] || temp > nEpis[12] - 1)
		{
			return;
		}

		StartCoroutine(Swither(temp));
	}

	/// <summary>
	/// Jumps to the first config of the next (n = 1) or previous (n = -1) episode. For example,
	/// config 30 falls in episode index 2 (24 to 37), so n = 1 loads config 38.
	/// </summary>
	public void Epis(int n)
	{
		int epi = 0;

		// Finds the episode index that contains currConfig. If none matches, epi ends at 11.
		for (; epi < 11; epi++)
		{
			if (currConfig >= nEpis[epi] && currConfig < nEpis[epi + 1])
			{
				break;
			}
		}

		epi = epi + n;

		// Moving before the first episode or past the last one does nothing.
		if (epi == -1 || epi == 12)
		{
			return;
		}

		StartCoroutine(Swither(nEpis[epi]));
	}

	/// <summary>
	/// Loads config t and shows it only if the file existed. Any value from 182 upward goes to the
	/// outro instead; afterwards the level label is refreshed.
	/// </summary>
	public IEnumerator Swither(int t)
	{
		if (t < nEpis[12])
		{
			yield return StartCoroutine(LoadStory(t, false));

			if (cfgLoaded)
			{
				StartCoroutine(Go(0));
			}
		}
		else
		{
			yield return StartCoroutine(OutroLoad(false));

			if (cfgLoaded)
			{
				StartCoroutine(OutroGo());
			}
		}

		TextLevel();
	}

	/// <summary>
	/// Returns the 1-based episode number for a level. For example, level 30 lies in 24 to 37 and
	/// gives 3, level 182 gives 12, and a value outside 1 to 182 gives 0.
	/// </summary>
	public int EpisFromLevel(int n)
	{
		if (n == 182)
		{
			return 12;
		}

		for (var i = 0; i <= 11; i++)
		{
			if (n >= nEpis[i] && n < nEpis[i + 1])
			{
				return i + 1;
			}
		}

		return 0;
	}

	/// <summary>
	/// Handles Next. During the outro it only releases the current page wait; otherwise it moves a
	/// two-page config to its second page.
	/// </summary>
	public void Change()
	{
		// Clearing bOutro ends the wait loop OutroGo is polling, which moves the outro to its next
		// page.
		if (bOutro)
		{
			bOutro = false;
		}
		else
		{
			// Fades out the first page's character and text and the Next button, then fades in
			// Play and its border so the second page ends in the play state.
			int persNum = RuntimeServices.UnboxInt32(hash["Pers0"]);
			SimpleFade((GameObject) RuntimeServices.Coerce(pArray[persNum], typeof (GameObject)), 0);
			SimpleFade(textStory, 0);
			SimpleFade(goNext, 0);
			SimpleShow(goBorder, 1);
			SimpleShow(goPlay, 1);

			if (Stat.isLog) Debug.Log(GlSingleton.I().DateTimeStr() + "goPlay start fade show");

			// Remembers that this config has two pages, so that ReloadText redraws page 1.
			if (persCol == 2)
			{
				oldPersCol = 1;
			}

			persCol = 1;
			secondPage = true;
			StartCoroutine(Go(1));
		}
	}

	/// <summary>
	/// Shows page n of the loaded config. It reads the character index from Pers{n} and the text
	/// number from Story{n}, then looks that text up under "Story" in the text table.
	/// </summary>
	public IEnumerator Go(int n)
	{
		while (LevelUtils.IsWork())
		{
			yield return new WaitForSeconds(0.2f);
		}

		// `hash` must already hold the current config, which is why the loop above waits for
		// LevelUtils to finish.
		int pers = RuntimeServices.UnboxInt32(hash["Pers" + n]);
		currPers = pers;
		int storyNum = RuntimeServices.UnboxInt32(hash["Story" + n]);

		if (texts != null)
		{
			// Outside cheat mode each appearance is delayed by one second and gets a particle
			// component; in cheat mode it shows after one frame.
			if (GlSingleton.I().GetInt("CheatMode") == 0)
			{
				yield return new WaitForSeconds(1);

				((GameObject) RuntimeServices.Coerce(pArray[pers], typeof (GameObject))).AddComponent(typeof (StoryPersParticles));
			}
			else
			{
				yield return null;
			}

			SimpleShow((GameObject) RuntimeServices.Coerce(pArray[pers], typeof (GameObject)), 0);
			(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(
				(GameObject) RuntimeServices.Coerce(pArray[pers], typeof (GameObject)), "PersAppearanceSound");

			// Text keys are the story number as a string. For example, Story0 = 57 looks up "57".
			string storyText = (string)RuntimeServices.Coerce((texts["Story"] as Hashtable)[storyNum.ToString()], typeof (string));

			if (storyText != null)
			{
				// Signals any text particle effect that is still running to stop before the new
				// text appears.
				stopParticles = true;
				yield return null;

				SimpleShow(textStory, 0);
				GI.SetText(textStory, storyText);
				SimpleShow(textStory, 0);

				if (GlSingleton.I().GetInt("CheatMode") == 0)
				{
					yield return new WaitForSeconds(1);

					StartCoroutine(ParticleMeshEffect(textStory, 1.5f));
				}

				// Starts the swing for the Play button (300) and the chest (301), matching the
				// energy IDs that Collect gives the two SwingMD components.
				Msg.Call("SwingOn", 300);
				Msg.Call("SwingOn", 301); //swing on Coffer

				if (bCoffer)
				{
					CofferClickable(true);
				}
			}
			else
			{
				Debug.LogWarning("Story Text " + storyNum + " not found!");
			}
		}

		// Puts the chest back on its opaque shader after LoadStory made it transparent, then sets
		// the Next click plane for the page count.
		CofferTransp(false);
		StartCoroutine(CheckClickPlane());
	}

	/// <summary>
	/// Releases StoryButtonsBusy, half a second later if the second page is showing.
	/// </summary>
	public IEnumerator CheckSecondPage()
	{
		if (secondPage)
		{
			yield return new WaitForSeconds(0.5f);
		}

		GlSingleton.I().Set("StoryButtonsBusy", false);
	}

	/// <summary>
	/// Releases StoryButtonsBusy. With one page it disables the Next plane at once; with two it
	/// enables the plane after 0.5 s.
	/// </summary>
	public IEnumerator CheckClickPlane()
	{
		GlSingleton.I().Set("StoryButtonsBusy", false);

		if (persCol == 1)
		{
			Msg.Call("InterfaceEvent", "ConfigStory", listStartInterface[1], 0);
		}
		else
		{
			yield return new WaitForSeconds(0.5f);
			Msg.Call("InterfaceEvent", "ConfigStory", listStartInterface[1], 1);
		}
	}

	/// <summary>
	/// Releases the buttons and enables Next for an outro page, which the player clicks to
	/// continue.
	/// </summary>
	public void CheckClickOutro()
	{
		GlSingleton.I().Set("StoryButtonsBusy", false);
		Msg.Call("InterfaceEvent", "ConfigStory", listStartInterface[1], 1);
	}

	/// <summary>
	/// Splits the text on "\n" into a table keyed "0", "1" and so on. An empty string gives one
	/// empty entry.
	/// </summary>
	public Hashtable StoryParseEx(string s)
	{
		string[] lines = null;
		var hashtable = new Hashtable();
		string[] separator =
		{
			"\n"
		};
		lines = s.Split(separator, StringSplitOptions.None);

		for (var i = 0; i < lines.Length; i++)
		{
			hashtable.Add(i.ToString(), lines[i]);
		}

		return hashtable;
	}

	/// <summary>
	/// Wraps the text at about 30 characters on spaces into a table keyed "0", "1" and so on. Each
	/// line keeps the leading space added when its first word was appended.
	/// </summary>
	public Hashtable StoryParse(string s)
	{
		string[] words = null;
		string text = " ";
		int lineNum = 0;
		var hashtable = new Hashtable();
		words = s.Split(text[0]);
		text = string.Empty;

		for (var i = 0; i < words.Length; i++)
		{
			text = text + " " + words[i];

			// When a word pushes the line past 30, that word and its space are removed, the line
			// is stored, and the word starts the next line. For example, 26 characters plus a
			// 6-letter word gives 33, so the first 26 are stored.
			if (text.Length > 30)
			{
				text = text.Remove(text.Length - words[i].Length - 1);
				hashtable.Add(Convert.ToString(lineNum), text);
				lineNum++;
				text = words[i];
			}
		}

		hashtable.Add(Convert.ToString(lineNum), text);
		return hashtable;
	}

	public IEnumerator PlayGame()
	{
		// While the chest is open, Play only releases the busy flag and does not start the level.
		if (bOpen)
		{
			GlSingleton.I().Set("ButtonsBusy", false);
		}
		else
		{
			GlSingleton.I().Set("ButtonsBusy", true);
			stopParticles = true;
			playStoryInPlay = false;
			(GlSingleton.I().Get("LevelUtils") as LevelUtils).StartCoroutine(
				(GlSingleton.I().Get("LevelUtils") as LevelUtils).LevelFromScenario("Story"));
			mm = (MenuManager) RuntimeServices.Coerce(GlSingleton.I().Get("MenuManager"), typeof (MenuManager));
			yield return mm.StartCoroutine(mm.ShowWindow("GamePlay"));
			// After the gameplay window is shown, the character is hidden and the story text is
			// left enabled but at zero alpha.
			StartCoroutine(QuickFade((GameObject) RuntimeServices.Coerce(pArray[currPers], typeof (GameObject)), false));
			StartCoroutine(QuickFade(textStory, true));
		}
	}

	public void RetryStoryGame()
	{
		StartCoroutine(DoRetryStoryGame());
	}

	/// <summary>
	/// Restores the coin count saved in BackCoinCountStory to the story energy charge, then
	/// restarts the story level.
	/// </summary>
	public IEnumerator DoRetryStoryGame()
	{
		GlSingleton.I().Set("ButtonsBusy", true);

		float boundCoins = GlSingleton.I().GetFloat("BackCoinCountStory");
		int energyId = ChargeDevice.GetCoinEnergyID("Story");

		Msg.Call("SetCountCharge", energyId, boundCoins);

		(GlSingleton.I().Get("LevelUtils") as LevelUtils).StartCoroutine(
			(GlSingleton.I().Get("LevelUtils") as LevelUtils).LevelFromScenario("Story"));

		// Waits one frame after starting the level before switching to the gameplay window.
		yield return null;

		mm = (MenuManager) RuntimeServices.Coerce(GlSingleton.I().Get("MenuManager"), typeof (MenuManager));
		mm.StartCoroutine(mm.ShowWindow3("GamePlay"));
	}

	public void SimpleShow(GameObject go, float delay)
	{
		SimpleShow(go, delay, 1f);
	}

	/// <summary>
	/// Cancels any running fade, sets alpha to 0, enables the renderer and fades to full over t
	/// seconds after the delay. A null object is skipped.
	/// </summary>
	public void SimpleShow(GameObject go, float delay, float t)
	{
		if (go)
		{
			iTween.stopType(go, "fade");
			GlSingleton.I().SetAlpha(go, 0);
			go.renderer.enabled = true;
			iTween.fadeTo(go, new Hash {{"time", t}, {"alpha", 1f}, {"delay", delay}});
		}
	}

	/// <summary>
	/// Completes any running fade, waits one frame, then sets the material's _Color alpha to 0 and
	/// enables or disables the renderer as asked.
	/// </summary>
	public IEnumerator QuickFade(GameObject go, bool enable)
	{
		if (go)
		{
			iTween.finishType(go, "fade");

			yield return null;

			Renderer renderer = go.renderer;
			Color color = renderer.material.GetColor("_Color");
			color.a = 0;
			renderer.material.SetColor("_Color", color);
			renderer.enabled = enable;
		}
	}

	/// <summary>
	/// Same as QuickFade but sets alpha to 1 and leaves the renderer state alone.
	/// </summary>
	public IEnumerator QuickShow(GameObject go)
	{
		if (go)
		{
			iTween.finishType(go, "fade");

			yield return null;

			Renderer renderer = go.renderer;
			Color color = renderer.material.GetColor("_Color");
			color.a = 1;
			renderer.material.SetColor("_Color", color);
		}
	}

	/// <summary>
	/// Fades to alpha a over one second. The coroutine overload finishes the previous fade and
	/// waits a frame before starting the new one.
	/// </summary>
	public void SimpleFade(GameObject go, float a)
	{
		StartCoroutine(SimpleFade(go, a, 1f));
	}

	public IEnumerator SimpleFade(GameObject go, float a, float t)
	{
		if (go)
		{
			iTween.finishType(go, "fade");

			yield return null;

			iTween.fadeTo(go, new Hash {{"time", t}, {"alpha", a}});
		}
	}

	/// <summary>
	/// Toggles the first three idol objects. All three must have been found by Collect.
	/// </summary>
	public void Idols(bool active)
	{
		for (var m = 0; m < 3; m++)
		{
			(idolArray[m] as GameObject).renderer.enabled = active;
		}
	}

	public void Effigys(bool active)
	{
		for (var m = 0; m < 3; m++)
		{
			(effArray[m] as GameObject).renderer.enabled = active;
		}
	}

	/// <summary>
	/// Loads story config n and resets the screen for it. It leaves cfgLoaded false and changes
	/// nothing else if the file is missing; on success it records n as the player's last story
	/// level.
	/// </summary>
	public IEnumerator LoadStory(int n, bool flip)
	{
		Hashtable artefacts;

		CofferClickable(false);
		secondPage = false;
		GlSingleton.I().ReReg("BackOnLoad", true);

		// The file name is the config number with three digits. For example, n = 5 gives
		// /Load/Story/005.plist under the app path.
		string path =
			FileUtils.GetAppPath() + pathStory + n.ToString("D3") + ".plist";

		// BackOnLoad is set during the load and must be cleared on both paths.
		if (!File.Exists(path))
		{
			cfgLoaded = false;
			GlSingleton.I().ReReg("BackOnLoad", false);
		}
		else
		{
			currConfig = n;

			// Hides all fifteen characters, both icons and the text and buttons before the new
			// config is read.
			for (int i = 0; i <= 14; i++)
			{
				StartCoroutine(QuickFade((GameObject) RuntimeServices.Coerce(pArray[i], typeof (GameObject)), false));
			}

			for (int k = 0; k < 2; k++)
			{
				icons[k].renderer.enabled = false;
			}

			StartCoroutine(QuickFade(textStory, false));
			StartCoroutine(QuickFade(goPlay, false));
			StartCoroutine(QuickFade(goBorder, false));
			StartCoroutine(QuickFade(goNext, false));

			yield return
				(GlSingleton.I().Get("LevelUtils") as LevelUtils).StartCoroutine(
					(GlSingleton.I().Get("LevelUtils") as LevelUtils).LoadPlist(path, hash));

			string background = (string) RuntimeServices.Coerce(hash["Background"], typeof (string));

			if (background != null)
			{
				if (background != string.Empty)
				{
					GlSingleton.I().ReReg("LoadedBackground", background);

					// When flipping, the background and music are only recorded, not applied here.
					if (!flip)
					{
						(GlSingleton.I().Get("BackgroundManager") as BackgroundManager).ShowBG(background);
					}
				}
			}

			string music = (string) RuntimeServices.Coerce(hash["Music"], typeof (string));

			if (music != null)
			{
				if (music != string.Empty)
				{
					GlSingleton.I().ReReg("LoadedMusic", music);

					if (!flip)
					{
						var backgroundMusicPlayer =
							(BackgroundMusicPlayer) RuntimeServices.Coerce(GlSingleton.I().Get("BackgroundMusicPlayer"), typeof (
																																	BackgroundMusicPlayer));

						backgroundMusicPlayer.Go(music);
					}
				}
			}

			GlSingleton.I().ReReg("BackOnLoad", false);

			// Idols are hidden for configs 9 to 11 and effigies only for 11, because nEpis[1] is
			// 12; every other config shows them.
			if (n > 8 && n < nEpis[1])
			{
				Idols(false);
			}
			else
			{
				Idols(true);
			}

			if (n > 10 && n < nEpis[1])
			{
				Effigys(false);
			}
			else
			{
				Effigys(true);
			}

			// PersCol selects the page layout: 1 shows Play straight away, any other value shows
			// Next and enables the click plane.
			persCol = Convert.ToInt32(hash["PersCol"]);

			if (persCol == 1)
			{
				SimpleShow(goBorder, 0);
				SimpleShow(goPlay, 0);
			}
			else
			{
				SimpleShow(goNext, 0);

				Msg.Call("InterfaceEvent", "ConfigStory", listStartInterface[1], 1);
			}

			// The chest is switched on with its children only when the config has one. Its
			// animation is reset to the start.
			bCoffer = RuntimeServices.UnboxBoolean(hash["HasCoffer"]);
			coffer.SetActiveRecursively(bCoffer);
			goStory.animation.Stop();
			goStory.animation.Rewind();

			if (bCoffer)
			{
				CofferTransp(true);
				// Artefacts is keyed "00" to "10", one visibility flag per chest artefact.
				artefacts = (Hashtable) RuntimeServices.Coerce(hash["Artefacts"], typeof (Hashtable));

				for (int j = 0; j <= 10; j++)
				{
					goArt[j].renderer.enabled = RuntimeServices.UnboxBoolean(artefacts[j.ToString("D2")]);
				}
			}

			GlSingleton.I().Player().SetLastLevel("Story", n);
			cfgLoaded = true;
		}
	}

	/// <summary>
	/// Switches the three chest parts between a transparent shader, which alpha fades need, and the
	/// plain opaque Diffuse.
	/// </summary>
	public void CofferTransp(bool enable)
	{
		if (enable)
		{
			goGoffUp.renderer.material.shader = Shader.Find("Transparent/Diffuse");
			goGoffDown.renderer.material.shader = Shader.Find("Transparent/Diffuse");
			goGoffKey.renderer.material.shader = Shader.Find("Transparent/Diffuse");
		}
		else
		{
			goGoffUp.renderer.material.shader = Shader.Find("Diffuse");
			goGoffDown.renderer.material.shader = Shader.Find("Diffuse");
			goGoffKey.renderer.material.shader = Shader.Find("Diffuse");
		}
	}

	/// <summary>
	/// Enabling adds a hover-scale component to the chest's lower part if it has none and starts
	/// the chest swing. Disabling removes that component, stops the swing and destroys the mesh
	/// colliders on the upper and lower parts.
	/// </summary>
	public void CofferClickable(bool enable)
	{
		Button_MouseOverEx button_MouseOverEx = null;
		MeshCollider component = null;
		button_MouseOverEx = (Button_MouseOverEx) goGoffDown.GetComponent("Button_MouseOverEx");

		if (enable)
		{
			if (!button_MouseOverEx)
			{
				button_MouseOverEx =
					(Button_MouseOverEx) goGoffDown.AddComponent("Button_MouseOverEx");

				button_MouseOverEx.scaleObjects.Add(coffer);
			}

			Msg.Call("SwingOn", 301);
		}
		else
		{
			if (button_MouseOverEx)
			{
				Destroy(button_MouseOverEx);
			}

			Msg.Call("SwingOff", 301);
			component = (MeshCollider) goGoffUp.GetComponent("MeshCollider");

			if (component)
			{
				Destroy(component);
			}

			component = (MeshCollider) goGoffDown.GetComponent("MeshCollider");

			if (component)
			{
				Destroy(component);
			}
		}
	}

	/// <summary>
	/// Opens the chest only once. Clicks are disabled first, the animation is polled every 0.3 s,
	/// and cofop becomes 1 after it ends.
	/// </summary>
	public IEnumerator PlayOpen()
	{
		if (!bOpen)
		{
			bOpen = true;
			CofferClickable(false);
			(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(gameObject, "CofferOpenSound");
			goStory.animation.Play("open");

			while (goStory.animation.isPlaying)
			{
				yield return new WaitForSeconds(0.3f);
			}

			cofop = 1;
		}
	}

	/// <summary>
	/// Closes the chest. bOpen stays true, and so keeps Play blocked, until the close animation has
	/// finished and clicks are re-enabled.
	/// </summary>
	public IEnumerator PlayClose()
	{
		cofop = 0;
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(gameObject, "CofferCloseSound");
		goStory.animation.Play("close");

		while (goStory.animation.isPlaying)
		{
			yield return new WaitForSeconds(0.3f);
		}

		CofferClickable(true);
		bOpen = false;
	}

	/// <summary>
	/// Registers this component as "ConfigStory" and looks up all scene objects by path. It
	/// attaches the button behaviours and fills pArray, idolArray, effArray and icons.
	/// </summary>
	public void Collect()
	{
		GameObject go = null;
		Button_MouseOverEx button_MouseOverEx = null;
		GlSingleton.I().Reg("ConfigStory", this);
		gameObject.AddComponent("AudioSource");
		Interface.Add(gameObject, "iMenuStory");
		goBorder = GameObject.Find("M_Story/Border_Play");
		goBorder.renderer.enabled = false;
		goPlay = GameObject.Find("M_Story/Button_Play");
		goPlay.renderer.enabled = false;
		Interface.Add(goPlay, "iStoryPlay");
		button_MouseOverEx = (Button_MouseOverEx) goPlay.AddComponent("Button_MouseOverEx");
		button_MouseOverEx.scaleObjects.Add(goPlay);
		bPlay = (Button_PlayStoryGame) goPlay.AddComponent("Button_PlayStoryGame");

		// Any existing swing component is told to destruct and a new one is added with a fixed
		// energy ID, so the SwingOn/SwingOff IDs 300 and 301 reach the right object.
		SwingMD swingMD = (SwingMD) goPlay.GetComponent("SwingMD");

		if (swingMD)
		{
			swingMD.StartCoroutine(swingMD.Destruct());
		}

		swingMD = (SwingMD) goPlay.AddComponent("SwingMD");
		swingMD.energyID = 300;
		swingMD.angleRotate = 0.01f;
		goNext = GameObject.Find("M_Story/Button_Next");
		goNext.renderer.enabled = false;
		goClickPlane = GameObject.Find("MenuStory/ClickPlane");
		Interface.Add(goClickPlane, "iStoryNext");
		goStory = GameObject.Find("M_Story");
		coffer = GameObject.Find("M_Story/Coffer");

		swingMD = (SwingMD) coffer.GetComponent("SwingMD");

		if (swingMD)
		{
			swingMD.StartCoroutine(swingMD.Destruct());
		}

		swingMD = (SwingMD) coffer.AddComponent("SwingMD");

		swingMD.energyID = 301;
		swingMD.angleRotate = 0.01f;
		goGoffKey = GameObject.Find("Coffer/Key1");
		goGoffUp = GameObject.Find("Coffer/Up");
		goGoffUp.AddComponent("Button_CofferOpen");
		goGoffUp.AddComponent("Button_CoffEff");
		goGoffDown = GameObject.Find("Coffer/Down");
		goGoffDown.AddComponent("Button_CofferOpen");
		goGoffDown.AddComponent("Button_CoffEff");
		goGoffClose = GameObject.Find("Coffer/Button_Close");
		goGoffClose.AddComponent("Button_CofferClose");
		button_MouseOverEx = (Button_MouseOverEx) goGoffClose.AddComponent("Button_MouseOverEx");
		button_MouseOverEx.scaleObjects.Add(goGoffClose);

		// The artefacts are looked up before the chest is deactivated below, because
		// GameObject.Find only returns active objects.
		for (int j = 0; j <= 10; j++)
		{
			goArt[j] = GameObject.Find("Coffer/Artifact" + (j + 2).ToString("D2"));
		}

		coffer.SetActiveRecursively(false);
		textStory = GameObject.Find("MenuStory/Text_Story");
		goTextLevel = GameObject.Find("MenuStory/Text_Level");

		// Character paths combine a two-digit index and pStrings. For example, index 0 gives
		// M_Story/Pers00_Crow. Objects not found are skipped.
		for (int j = 0; j <= 14; j++)
		{
			go =
				GameObject.Find("M_Story/Pers" + j.ToString("D2") + "_" + pStrings[j]);

			if (go)
			{
				go.renderer.enabled = false;
				pArray.Add(go);
			}
		}

		for (int j = 0; j < 3; j++)
		{
			go =
				GameObject.Find("Background_00_Crow/Idol" + (j + 1).ToString("D2"));

			if (go)
			{
				go.renderer.enabled = true;
				idolArray.Add(go);
			}
		}

		for (int j = 0; j < 3; j++)
		{
			go =
				GameObject.Find("Background_00_Crow/Effigy" + (j + 1).ToString("D2"));

			if (go)
			{
				go.renderer.enabled = true;
				effArray.Add(go);
			}
		}

		icons[0] = GameObject.Find("PersIcon01_SQ");
		icons[1] = GameObject.Find("PersIcon14_Asterisk");
	}

	/// <summary>
	/// Polls every 10 ms until the global registry holds "Texts", then caches it. Until this
	/// finishes, Go shows no text.
	/// </summary>
	public IEnumerator LoadText()
	{
		bool loaded = false;

		while (!loaded)
		{
			loaded = GI.Cont("Texts");
			yield return new WaitForSeconds(0.01f);
		}

		texts = GI.GetHashtable("Texts");
	}

	/// <summary>
	/// Prepares the outro: config 182, progress re-initialised, and the play guard cleared.
	/// Characters are hidden and the background and music load as in LoadStory, but the player's
	/// last level is not written.
	/// </summary>
	public IEnumerator OutroLoad(bool flip)
	{
		currConfig = 182;
		GlSingleton.I().ReReg("BackOnLoad", true);
		Msg.Call("InitGameProgress");
		playStoryInPlay = false;

		// currConfig is 182 here, so the name is 182.plist with no extra formatting needed.
		string path =
			FileUtils.GetAppPath() + pathStory + currConfig + ".plist";

		if (!File.Exists(path))
		{
			cfgLoaded = false;
			GlSingleton.I().ReReg("BackOnLoad", false);
		}
		else
		{
			// Removes any SimpleShower component from each character before hiding it.
			for (int i = 0; i <= 14; i++)
			{
				Component simpleShower = (pArray[i] as GameObject).GetComponent("SimpleShower");

				if (simpleShower)
				{
					Destroy(simpleShower);
				}

				StartCoroutine(QuickFade((GameObject) RuntimeServices.Coerce(pArray[i], typeof (GameObject)), false));
			}

			StartCoroutine(QuickFade(textStory, false));

			yield return
				(GlSingleton.I().Get("LevelUtils") as LevelUtils).StartCoroutine(
					(GlSingleton.I().Get("LevelUtils") as LevelUtils).LoadPlist(path, hash));

			string background = (string) RuntimeServices.Coerce(hash["Background"], typeof (string));

			if (background != null)
			{
				if (background != string.Empty)
				{
					GlSingleton.I().ReReg("LoadedBackground", background);

					if (!flip)
					{
						(GlSingleton.I().Get("BackgroundManager") as BackgroundManager).ShowBG(background);
					}
				}
			}

			string music = (string) RuntimeServices.Coerce(hash["Music"], typeof (string));

			if (music != null)
			{
				if (music != string.Empty)
				{
					GlSingleton.I().ReReg("LoadedMusic", music);

					if (!flip)
					{
						var backgroundMusicPlayer =
							(BackgroundMusicPlayer) RuntimeServices.Coerce(GlSingleton.I().Get("BackgroundMusicPlayer"), typeof (
																																	BackgroundMusicPlayer));

						backgroundMusicPlayer.Go(music);
					}
				}
			}

			GlSingleton.I().ReReg("BackOnLoad", false);
			goPlay.renderer.enabled = false;
			goBorder.renderer.enabled = false;
			goNext.renderer.enabled = false;
			// The chest is shown opaque and not clickable, with all eleven artefacts visible.
			// Idols and effigies are found again and hidden.
			coffer.SetActiveRecursively(true);
			goStory.animation.Stop();
			CofferClickable(false);
			CofferTransp(false);
			Msg.Call("SwingOff", 301);

			for (int j = 0; j <= 10; j++)
			{
				goArt[j].renderer.enabled = true;
			}

			for (int k = 0; k < 3; k++)
			{
				GameObject go = GameObject.Find("Background_00_Crow/Idol" + (k + 1).ToString("D2"));

				if (go)
				{
					go.renderer.enabled = false;
				}
			}

			for (int l = 0; l < 3; l++)
			{
				GameObject go = GameObject.Find("Background_00_Crow/Effigy" + (l + 1).ToString("D2"));

				if (go)
				{
					go.renderer.enabled = false;
				}
			}

			cfgLoaded = true;
		}
	}

	/// <summary>
	/// Spawns the spiral effect at the object's position under the story root. It plays its "Anim"
	/// child at a fifth of normal speed and destroys the clone when the animation stops.
	/// </summary>
	public IEnumerator DoSpiral(GameObject go)
	{
		GameObject gameObject =
			(GameObject) Instantiate(spiral, go.transform.position, Quaternion.identity);

		gameObject.tag = "nomerge";

		gameObject.transform.parent = goStory.transform;

		gameObject.transform.localRotation = Quaternion.identity;

		iTween.fadeTo(gameObject, new Hash {{"time", 0.01f}, {"alpha", 1}});
		gameObject.transform.Find("Anim").gameObject.animation["go"].speed = 0.2f;
		gameObject.transform.Find("Anim").gameObject.animation.Play("go");

		while (gameObject.transform.Find("Anim").gameObject.animation.isPlaying)
		{
			yield return new WaitForSeconds(0.1f);
		}

		iTween.stop(gameObject);
		Destroy(gameObject);
	}

	/// <summary>
	/// Creates the star in the shared starClone field with emission off, 60 units back. After 5 s
	/// it moves the star to the object, one unit nearer on z, and starts emitting. OutroGo later
	/// moves and destroys the same clone.
	/// </summary>
	public IEnumerator DoStar(GameObject go)
	{
		starClone = (GameObject) Instantiate(star);
		starClone.transform.parent = goStory.transform;
		starClone.transform.localRotation = Quaternion.identity;
		Vector3 localPosition = starClone.transform.localPosition;
		localPosition.z = -60;
		starClone.transform.localPosition = localPosition;
		starClone.particleEmitter.emit = false;

		yield return new WaitForSeconds(5f);

		starClone.transform.position = go.transform.position;

		Vector3 position = starClone.transform.position;
		position.z = starClone.transform.position.z - 1;
		starClone.transform.position = position;
		starClone.particleEmitter.emit = true;
	}

	/// <summary>
	/// Scripted ending. It shows six outro texts, "1" to "6", each waiting for Next through bOutro.
	/// In between come the artefact flight, star and magic effects and the character swaps, and it
	/// finishes by opening the StateOutro2 window.
	/// </summary>
	public IEnumerator OutroGo()
	{
		GameObject butterfly = (GameObject) Resources.Load("Effect/ButterflyStar1_prefab");
		// Holds off the Space reload until the final step of this sequence.
		outroEnabledState1 = true;

		while (LevelUtils.IsWork())
		{
			yield return new WaitForSeconds(0.2f);
		}

		if (Stat.isLog) Debug.Log(GlSingleton.I().DateTimeStr() + "OutroGo 1");
		string nextText = null;

		((GameObject) pArray[13]).AddComponent(typeof (StoryPersParticles));
		SimpleShow((GameObject) RuntimeServices.Coerce(pArray[13], typeof (GameObject)), 0);
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(gameObject, "PersAppearanceSound");

		nextText = (string)RuntimeServices.Coerce((texts["Outro"] as Hashtable)["1"], typeof (string));

		if (nextText != null)
		{
			GI.SetText(textStory, nextText);
			SimpleShow(textStory, 0);
			StartCoroutine(ParticleMeshEffect(textStory, 1.5f));
		}

		// Waits here until Change clears bOutro, which happens when the player presses Next.
		bOutro = true;
		goNext.renderer.enabled = true;
		CheckClickOutro();

		while (bOutro)
		{
			yield return new WaitForSeconds(0.1f);
		}

		if (Stat.isLog) Debug.Log(GlSingleton.I().DateTimeStr() + "OutroGo 2");
		goNext.renderer.enabled = false;
		SimpleFade((GameObject) RuntimeServices.Coerce(pArray[13], typeof (GameObject)), 0);
		SimpleFade(textStory, 0);
		((GameObject) pArray[0]).AddComponent(typeof (StoryPersParticles));
		SimpleShow((GameObject) RuntimeServices.Coerce(pArray[0], typeof (GameObject)), 0);
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(gameObject, "PersAppearanceSound");
		// The story root's outro animation runs at 0.3 speed while the star is set up in parallel.
		goStory.animation["outro"].speed = 0.3f;
		goStory.animation.Play("outro");
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(gameObject, "Outro_ArtifactsFlySound");
		StartCoroutine(DoStar(goArt[10]));

		int frame = 0;

		while (goStory.animation.isPlaying)
		{
			yield return new WaitForSeconds(0.1f);

			// Because frame is compared before it increments, the butterfly effects are attached
			// on the 16th poll, about 1.6 s into the animation, one per artefact and slightly in
			// front of it.
			if (frame++ == 15)
			{
				for (int j = 0; j <= 10; j++)
				{
					artParticles[j] = (GameObject) Instantiate(butterfly);
					artParticles[j].transform.position = goArt[j].transform.position;
					artParticles[j].transform.parent = goArt[j].transform;
					Vector3 localPosition = artParticles[j].transform.localPosition;
					localPosition.z = artParticles[j].transform.localPosition.z - 0.1f;
					artParticles[j].transform.localPosition = localPosition;
				}
			}
		}

		if (Stat.isLog) Debug.Log(GlSingleton.I().DateTimeStr() + "OutroGo 3");
		// The chest must be on the transparent shader before the fade to alpha 0 can show.
		CofferTransp(true);
		SimpleFade(coffer, 0);
		yield return new WaitForSeconds(1);

		for (int j = 0; j <= 10; j++)
		{
			Destroy(artParticles[j]);
		}

		if (Stat.isLog) Debug.Log(GlSingleton.I().DateTimeStr() + "OutroGo 4");
		// The star travels to a fixed point in one second; emission stops after 0.3 s, before the
		// clone is destroyed.
		iTween.moveTo(starClone,
			new Hash
			{
				{"time", 1}, {"position", new Vector3(2.433232f * -1, 2.736021f, 0.5991209f)}, {"transition", "easeInCubic"}
			});

		yield return new WaitForSeconds(0.3f);

		starClone.particleEmitter.emit = false;
		yield return new WaitForSeconds(0.7f);
		if (Stat.isLog) Debug.Log(GlSingleton.I().DateTimeStr() + "OutroGo 5");

		// The magic effect is parented to the first character and placed at a fixed local offset
		// while that character fades out and pArray[14] fades in.
		GameObject go = (GameObject) Resources.Load("Effect/MagicAppear16_prefab");
		var magicAppear = (GameObject) Instantiate(go);
		magicAppear.transform.rotation = go.transform.rotation;
		magicAppear.transform.parent = ((GameObject) pArray[0]).transform;
		magicAppear.transform.localPosition = new Vector3(0.48f * -1, 1.9f, 0.6936755f);

		magicAppear.particleEmitter.emit = true;

		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(
			(GameObject) RuntimeServices.Coerce(pArray[0], typeof (GameObject)), "CrowMagicSound");

		yield return new WaitForSeconds(0.5f);
		if (Stat.isLog) Debug.Log(GlSingleton.I().DateTimeStr() + "OutroGo 6");
		StartCoroutine(SimpleFade((GameObject) RuntimeServices.Coerce(pArray[0], typeof (GameObject)), 0, 1.5f));

		((GameObject) pArray[14]).AddComponent(typeof (StoryPersParticles));
		SimpleShow((GameObject) RuntimeServices.Coerce(pArray[14], typeof (GameObject)), 0, 1.5f);
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(gameObject, "PersAppearanceSound");

		yield return new WaitForSeconds(2.5f);
		if (Stat.isLog) Debug.Log(GlSingleton.I().DateTimeStr() + "OutroGo 7");
		magicAppear.particleEmitter.emit = false;

		((GameObject) pArray[1]).AddComponent(typeof (StoryPersParticles));
		SimpleShow((GameObject) RuntimeServices.Coerce(pArray[1], typeof (GameObject)), 0);
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(gameObject, "PersAppearanceSound");
		yield return new WaitForSeconds(1);
		if (Stat.isLog) Debug.Log(GlSingleton.I().DateTimeStr() + "OutroGo 8");

		Destroy(starClone);
		Destroy(magicAppear);
		SimpleShow(icons[1], 0);
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(gameObject, "PersAppearanceSound");
		nextText = (string)RuntimeServices.Coerce((texts["Outro"] as Hashtable)["2"], typeof (string));

		if (nextText != null)
		{
			GI.SetText(textStory, nextText);
			SimpleShow(textStory, 0);
			StartCoroutine(ParticleMeshEffect(textStory, 1.5f));
		}

		bOutro = true;
		goNext.renderer.enabled = true;
		CheckClickOutro();

		while (bOutro)
		{
			yield return new WaitForSeconds(0.1f);
		}

		if (Stat.isLog) Debug.Log(GlSingleton.I().DateTimeStr() + "OutroGo 9");
		goNext.renderer.enabled = false;
		SimpleFade(icons[1], 0);
		SimpleFade(textStory, 0);
		yield return new WaitForSeconds(1);
		if (Stat.isLog) Debug.Log(GlSingleton.I().DateTimeStr() + "OutroGo 10");

		SimpleShow(icons[0], 0);
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(gameObject, "PersAppearanceSound");
		nextText = (string)RuntimeServices.Coerce((texts["Outro"] as Hashtable)["3"], typeof (string));

		if (nextText != null)
		{
			GI.SetText(textStory, nextText);
			SimpleShow(textStory, 0);
			StartCoroutine(ParticleMeshEffect(textStory, 1.5f));
		}

		bOutro = true;
		goNext.renderer.enabled = true;
		CheckClickOutro();

		while (bOutro)
		{
			yield return new WaitForSeconds(0.1f);
		}

		if (Stat.isLog) Debug.Log(GlSingleton.I().DateTimeStr() + "OutroGo 11");
		goNext.renderer.enabled = false;
		SimpleFade(icons[0], 0);
		SimpleFade(textStory, 0);
		yield return new WaitForSeconds(1);
		if (Stat.isLog) Debug.Log(GlSingleton.I().DateTimeStr() + "OutroGo 12");

		SimpleShow(icons[1], 0);
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(gameObject, "PersAppearanceSound");
		nextText = (string)RuntimeServices.Coerce((texts["Outro"] as Hashtable)["4"], typeof (string));

		if (nextText != null)
		{
			GI.SetText(textStory, nextText);
			SimpleShow(textStory, 0);
			StartCoroutine(ParticleMeshEffect(textStory, 1.5f));
		}

		bOutro = true;
		goNext.renderer.enabled = true;
		CheckClickOutro();

		while (bOutro)
		{
			yield return new WaitForSeconds(0.1f);
		}

		if (Stat.isLog) Debug.Log(GlSingleton.I().DateTimeStr() + "OutroGo 13");
		goNext.renderer.enabled = false;
		SimpleFade(icons[1], 0);
		SimpleFade(textStory, 0);
		yield return new WaitForSeconds(1);

		SimpleShow(icons[0], 0);
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(gameObject, "PersAppearanceSound");
		nextText = (string)RuntimeServices.Coerce((texts["Outro"] as Hashtable)["5"], typeof (string));

		if (nextText != null)
		{
			GI.SetText(textStory, nextText);
			SimpleShow(textStory, 0);
			StartCoroutine(ParticleMeshEffect(textStory, 1.5f));
		}

		bOutro = true;
		goNext.renderer.enabled = true;
		CheckClickOutro();

		while (bOutro)
		{
			yield return new WaitForSeconds(0.1f);
		}

		if (Stat.isLog) Debug.Log(GlSingleton.I().DateTimeStr() + "OutroGo 14");
		goNext.renderer.enabled = false;
		SimpleFade(icons[0], 0);
		SimpleFade(textStory, 0);
		yield return new WaitForSeconds(1);
		if (Stat.isLog) Debug.Log(GlSingleton.I().DateTimeStr() + "OutroGo 15");

		SimpleShow(icons[0], 0);
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(gameObject, "PersAppearanceSound");
		nextText = (string)RuntimeServices.Coerce((texts["Outro"] as Hashtable)["6"], typeof (string));

		if (nextText != null)
		{
			GI.SetText(textStory, nextText);
			SimpleShow(textStory, 0);
			StartCoroutine(ParticleMeshEffect(textStory, 1.5f));
		}

		bOutro = true;
		goNext.renderer.enabled = true;
		CheckClickOutro();

		while (bOutro)
		{
			yield return new WaitForSeconds(0.1f);
		}

		if (Stat.isLog) Debug.Log(GlSingleton.I().DateTimeStr() + "OutroGo 16");
		goNext.renderer.enabled = false;
		SimpleFade(icons[0], 0);
		SimpleFade(textStory, 0);
		// After the last page, the menu background and music are recorded for the menu and the
		// StateOutro2 window is opened.
		Msg.Call("ShowPersonsComplete");
		GlSingleton.I().ReReg("LoadedBackground", "Background_14_Stump");
		GlSingleton.I().ReReg("LoadedMusic", "MenuMusic");
		var menuManager = (MenuManager) RuntimeServices.Coerce(GlSingleton.I().Get("MenuManager"), typeof (MenuManager));
		menuManager.StartCoroutine(menuManager.ShowWindow("StateOutro2"));
		if (Stat.isLog) Debug.Log(GlSingleton.I().DateTimeStr() + "OutroGo 17");
		// The open animation is rewound and played for a single frame before stopping. The chest
		// is then made clickable and fully opaque again.
		goStory.animation.Rewind();
		goStory.animation.Play("open");

		yield return null;

		goStory.animation.Stop();

		CofferClickable(true);
		iTween.fadeTo(coffer, new Hash {{"time", 0.1f}, {"alpha", 1}});
		outroEnabledState1 = false;
	}

	/// <summary>
	/// Spawns a particle effect shaped like obj's mesh: a copy of MagicAppear14 is placed as obj's
	/// sibling with its transform and set one unit further along local z. It emits for emittime
	/// seconds or until stopParticles is set.
	/// </summary>
	public IEnumerator ParticleMeshEffect(GameObject obj, float emittime)
	{
		MeshFilter meshFilter = null;
		MeshFilter meshFilter2 = null;
		stopParticles = false;
		maEffect =
			(GameObject) Instantiate(Resources.Load("Effect/MagicAppear14_prefab") as GameObject);
		maEffect.transform.parent = obj.transform.parent;
		maEffect.transform.localPosition = obj.transform.localPosition;
		maEffect.transform.rotation = obj.transform.rotation;
		maEffect.transform.localScale = obj.transform.localScale;

		float z = maEffect.transform.localPosition.z + 1;
		Vector3 localPosition = maEffect.transform.localPosition;
		localPosition.z = z;
		maEffect.transform.localPosition = localPosition;

		// Copying the target's mesh into the effect is what makes the particles take the shape of
		// the text.
		meshFilter = (MeshFilter) maEffect.GetComponent("MeshFilter");
		meshFilter2 = (MeshFilter) obj.GetComponent("MeshFilter");
		meshFilter.mesh = meshFilter2.mesh;

		ParticlesEnable(maEffect, true);

		float t = Time.time + emittime;

		while (Time.time < t && !stopParticles)
		{
			yield return new WaitForSeconds(0.1f);
		}

		ParticlesEnable(maEffect, false);
		// Emission stops first and the object is destroyed 2.5 s later, so particles already alive
		// can finish. maEffect keeps only the most recent effect.
		Destroy(maEffect, 2.5f);
	}

	/// <summary>
	/// Sets emission on every particle emitter under obj; a null object does nothing.
	/// </summary>
	public void ParticlesEnable(GameObject obj, bool state)
	{
		if (obj)
		{
			foreach (ParticleEmitter particleEmitter in obj.GetComponentsInChildren(typeof (ParticleEmitter)))
			{
				particleEmitter.emit = state;
			}
		}
	}

	public void Main()
	{
	}
}
