/*
 * Drives the profile-selection menu. Start wires the Done and Delete buttons and one row of scene
 * objects per player slot, and collects the rows into parallel arrays indexed by slot minus one.
 * Each frame Update fetches the MenuManager from GlSingleton. While
 * MenuManager.CheckActiveModal("MenuProf") is true, it rebuilds the slot labels when any dialog
 * class raises its static needupdate flag, and it handles row clicks and keys. CheckIndex runs
 * every frame, even when the menu is not in front, and moves the selection highlight whenever
 * PlayerProp.idxPlayer changes. Start must run before Update, because every later method reads the
 * arrays it fills by slot index.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class ConfigProf : MonoBehaviour
{
	/// <summary>
	/// Interface ids that InterfaceState rebroadcasts; they match the names Start registers for the
	/// Done and Delete buttons.
	/// </summary>
	public string[] listStartInterface = new string[] { 
		"iProfDone", 
		"iProfDelete"
	};

	/// <summary>
	/// Last PlayerProp.idxPlayer handled by CheckIndex. Starting at -1 means the first frame with a
	/// selected player (index 0 or above) refreshes the highlight and labels.
	/// </summary>
	public int lastidx = -1;

	/// <summary>
	/// Button_Player components of the slot rows; CheckButton polls their done flags.
	/// </summary>
	private UnityScript.Lang.Array bPlayer = new UnityScript.Lang.Array();

	/// <summary>
	/// Highlight objects; CheckIndex shows only the one for the active player.
	/// </summary>
	private UnityScript.Lang.Array bSelected = new UnityScript.Lang.Array();

	/// <summary>
	/// Shown for a slot whose name is empty and hidden once the slot holds a profile.
	/// </summary>
	private UnityScript.Lang.Array bCNP = new UnityScript.Lang.Array();

	/// <summary>
	/// Name label objects that CheckList fills from PlayerProp.namelist.
	/// </summary>
	private UnityScript.Lang.Array tPlayer = new UnityScript.Lang.Array();

	private ConfigProfN bNew;

	private ConfigProfD bDel;

	private ConfigNewPl bNewPl;

	private Button_MouseOverEx mo;

	private MenuManager mm;

	public void OnEnable()
	{
		// The listener is removed in OnDisable, so a disabled menu does not answer InterfaceState.
		Msg.AddListener(gameObject, "InterfaceState", InterfaceState);
	}

	public void OnDisable()
	{
		Msg.RemoveListener(gameObject, "InterfaceState", InterfaceState);
	}

	public void InterfaceState(object st)
	{
		for (int i = 0; i < listStartInterface.Length; i++)
		{
			// Forwards the same state to each listed interface id, with "ConfigProf" as the
			// sender.
			Msg.Call("InterfaceEvent", "ConfigProf", listStartInterface[i], st);
		}
	}

	public void Start()
	{
		GameObject sceneObject = null;
		int slot = default(int);
		Interface.Add(base.gameObject, "iMenuProf");
		sceneObject = GameObject.Find("M_Prof/Border_ButtonCenter");
		// Hover scaling applies to the border and its caption together.
		mo = (Button_MouseOverEx)sceneObject.AddComponent("Button_MouseOverEx");
		mo.scaleObjects.Add(sceneObject);
		mo.scaleObjects.Add(GameObject.Find("M_Prof/Button_Done"));
		sceneObject.AddComponent("Button_ProfDone");
		Interface.Add(sceneObject, "iProfDone");
		sceneObject = GameObject.Find("M_Prof/Border_ButtonCenter01");
		mo = (Button_MouseOverEx)sceneObject.AddComponent("Button_MouseOverEx");
		mo.scaleObjects.Add(sceneObject);
		mo.scaleObjects.Add(GameObject.Find("M_Prof/Button_Delete"));
		sceneObject.AddComponent("Button_ProfDelete");
		Interface.Add(sceneObject, "iProfDelete");
		// Slots are numbered from 1 in the scene object names but stored from 0, so slot n sits at
		// index n-1. The name suffix is "0" + slot, which gives "Border_SelectedPlayer01" for slot
		// 1.
		for (slot = 1; slot <= PlayerProp.maxPlayers; slot++)
		{
			sceneObject = GameObject.Find("M_Prof/Border_SelectedPlayer0" + slot);
			bSelected.Add(sceneObject);
		}
		for (slot = 1; slot <= PlayerProp.maxPlayers; slot++)
		{
			sceneObject = GameObject.Find("M_Prof/Button_CNP0" + slot);
			bCNP.Add(sceneObject);
		}
		for (slot = 1; slot <= PlayerProp.maxPlayers; slot++)
		{
			sceneObject = GameObject.Find("MenuProf/Text_Player" + slot);
			tPlayer.Add(sceneObject);
		}
		// This loop must come after the three above, because it reads tPlayer, bSelected and bCNP
		// at slot-1 to give each row's hover effect all four objects.
		for (slot = 1; slot <= PlayerProp.maxPlayers; slot++)
		{
			sceneObject = GameObject.Find("M_Prof/Border_Player0" + slot);
			sceneObject.AddComponent("Button_Player");
			mo = (Button_MouseOverEx)sceneObject.AddComponent("Button_MouseOverEx");
			mo.scaleObjects.Add(sceneObject);
			mo.scaleObjects.Add(tPlayer[slot - 1]);
			mo.scaleObjects.Add(bSelected[slot - 1]);
			mo.scaleObjects.Add(bCNP[slot - 1]);
			bPlayer.Add(sceneObject.GetComponent("Button_Player") as Button_Player);
		}
		sceneObject = GameObject.Find("MenuProfN");
		bNew = sceneObject.GetComponent("ConfigProfN") as ConfigProfN;
		sceneObject = GameObject.Find("MenuProfD");
		bDel = sceneObject.GetComponent("ConfigProfD") as ConfigProfD;
		sceneObject = GameObject.Find("MenuNewPl");
		bNewPl = sceneObject.GetComponent("ConfigNewPl") as ConfigNewPl;
	}

	public void Update()
	{
		// Looked up again every frame rather than cached once.
		mm = (MenuManager)RuntimeServices.Coerce(GlSingleton.I().Get("MenuManager"), typeof(MenuManager));
		if (mm.CheckActiveModal("MenuProf"))
		{
			CheckList();
			CheckButton();
		}
		// Runs outside the modal check, so the highlight and labels follow player changes made
		// from other dialogs.
		CheckIndex();
	}

	public void CheckIndex()
	{
		GlSingleton glSingleton = GlSingleton.I();
		if (PlayerProp.idxPlayer != lastidx)
		{
			int slot = default(int);
			lastidx = PlayerProp.idxPlayer;
			DisplayPlayer();
			// Hides every highlight first, so at most one stays visible after the change.
			for (slot = 1; slot <= PlayerProp.maxPlayers; slot++)
			{
				(bSelected[slot - 1] as GameObject).active = false;
			}
			// An index of -1 means no active player, so nothing is highlighted. Otherwise that
			// player's name is also copied into the delete dialog's label.
			if (PlayerProp.idxPlayer > -1)
			{
				(bSelected[PlayerProp.idxPlayer] as GameObject).active = true;
				GlSingleton glSingleton2 = glSingleton;
				string labelPath = "MenuProfD/Text_Player";
				string[] playerNames = PlayerProp.namelist;
				glSingleton2.SetText(labelPath, playerNames[PlayerProp.idxPlayer]);
			}
		}
	}

	public void CheckList()
	{
		GlSingleton glSingleton = GlSingleton.I();
		// All three flags are cleared before the rebuild, so each raise causes exactly one pass
		// over the slots.
		if (ConfigProfN.needupdate || ConfigProfD.needupdate || ConfigNewPl.needupdate)
		{
			string shownName = null;
			ConfigProfN.needupdate = false;
			ConfigProfD.needupdate = false;
			ConfigNewPl.needupdate = false;
			for (int i = 1; i <= PlayerProp.maxPlayers; i++)
			{
				string[] playerNames = PlayerProp.namelist;
				// For example, if slot 2 has an empty name, bCNP[1] is shown and tPlayer[1] is set
				// to an empty string.
				if (playerNames[i - 1] == string.Empty)
				{
					(bCNP[i - 1] as GameObject).active = true;
					shownName = string.Empty;
				}
				else
				{
					(bCNP[i - 1] as GameObject).active = false;
					string[] labelNames = PlayerProp.namelist;
					shownName = labelNames[i - 1];
				}
				UnityRuntimeServices.Invoke(glSingleton, "SetText", new object[2] { tPlayer[i - 1], shownName }, typeof(MonoBehaviour));
			}
		}
	}

	public void CheckButton()
	{
		int slot = default(int);
		for (slot = 1; slot <= PlayerProp.maxPlayers; slot++)
		{
			// A clicked row's flag is cleared at once, so one click is handled only once.
			if ((bPlayer[slot - 1] as Button_Player).done)
			{
				(bPlayer[slot - 1] as Button_Player).done = false;
				// Clicking the row of the player who is already active returns immediately, so the
				// rest of the rows and all keyboard handling are skipped this frame.
				if (slot - 1 == PlayerProp.idxPlayer)
				{
					return;
				}
				string[] playerNames = PlayerProp.namelist;
				// A named slot becomes the active player. An empty slot stores its index in
				// ConfigProfN.idxNew and opens the new-profile dialog.
				if (playerNames[slot - 1] != string.Empty)
				{
					ChangePlayer(slot - 1);
					continue;
				}
				ConfigProfN.idxNew = slot - 1;
				if ((bool)(UnityEngine.Object)mm)
				{
					mm.StartCoroutine_Auto(mm.ShowWindow("MenuProfN"));
				}
			}
		}
		// Keys are ignored when there is no manager, when this menu is not in front, or while
		// ButtonsBusy is set.
		if (!(UnityEngine.Object)mm || !mm.CheckActiveModal("MenuProf") || GlSingleton.I().GetBoolean("ButtonsBusy"))
		{
			return;
		}
		if (Input.GetKeyDown(KeyCode.Delete))
		{
			mm.StartCoroutine_Auto(mm.ShowWindow("MenuProfD"));
			return;
		}
		if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Escape))
		{
			mm.StartCoroutine_Auto(mm.HideWindow("MenuProf"));
			return;
		}
		// Up scans from idxPlayer-1 toward 0 for the nearest named slot. For example, with
		// idxPlayer 3, slot index 2 empty and index 1 named, it selects index 1. With idxPlayer -1
		// the loop never runs.
		if (Input.GetKeyDown(KeyCode.Keypad8) || Input.GetKeyDown(KeyCode.UpArrow))
		{
			slot = PlayerProp.idxPlayer - 1;
			while (slot > -1)
			{
				string[] playerNames = PlayerProp.namelist;
				if (playerNames[slot] != string.Empty)
				{
					ChangePlayer(slot);
					break;
				}
				slot--;
			}
			return;
		}
		if (Input.GetKeyDown(KeyCode.Keypad2) || Input.GetKeyDown(KeyCode.DownArrow))
		{
			// Down scans upward toward maxPlayers-1. With idxPlayer -1 the scan starts at index 0
			// and picks the first named slot.
			slot = PlayerProp.idxPlayer + 1;
			while (slot < PlayerProp.maxPlayers)
			{
				string[] playerNames = PlayerProp.namelist;
				if (playerNames[slot] != string.Empty)
				{
					ChangePlayer(slot);
					break;
				}
				slot++;
			}
		}
	}

	public void ChangePlayer(int idx)
	{
		// The main-menu label is refreshed right away instead of waiting for CheckIndex.
		PlayerProp.ChangeActivePlayer(idx, true);
		DisplayPlayer();
	}

	public void DisplayPlayer()
	{
		GlSingleton glSingleton = GlSingleton.I();
		glSingleton.SetText("MenuMain/Text_Player", glSingleton.Player().GetActivePlayer());
	}

	public void Main()
	{
	}
}
