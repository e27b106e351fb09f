/*
 * Runs the new-profile dialog and shares static state with ConfigProf. ConfigProf stores the
 * target slot in idxNew and opens the dialog. This class then edits the static playerName from
 * keyboard input, and enables Ok only while the trimmed name is non-blank and matches no slot. On
 * Ok it creates the profile in slot idxNew. If creation succeeds, it makes the new profile active,
 * updates the main label, resets playerName and idxNew, and raises needupdate so ConfigProf
 * rebuilds its list. Start must run before Update, because ok, btnTxt and nameMesh are found
 * there.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using System.Collections;

[Serializable]
public class ConfigProfN : MonoBehaviour
{
	/// <summary>
	/// Kept between openings of the dialog until a successful create clears it.
	/// </summary>
	public static string playerName = string.Empty;

	/// <summary>
	/// Slot index to create the profile in; -1 when no slot is pending.
	/// </summary>
	public static int idxNew = -1;

	public static bool needupdate = true;

	public string[] listStartInterface = new string[] { "iProfNOk", "iProfNCanc" };

	private MenuManager mm;

	private GameObject txt;

	private GameObject btnTxt;

	private Button_ProfNOk ok;

	private Button_ProfNCancel esc;

	private SpriteTextMesh nameMesh;

	public Button_MouseOverEx mo;

	/// <summary>
	/// The cursor flips every deltatime seconds (0.5), so "_" shows for half a second, then hides
	/// for half a second.
	/// </summary>
	private bool cursor = true;

	private Hashtable texts;

	private float nexttime;

	private float deltatime = 0.5f;

	private GameObject btn;

	/// <summary>
	/// Mirrors whether the Ok collider exists. Update calls OkState only when this value changes,
	/// so a second MeshCollider is never added.
	/// </summary>
	private bool okState;

	private const int maxNameLength = 12;

	public void OnEnable()
	{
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
			Msg.Call("InterfaceEvent", "ConfigProfN", listStartInterface[i], st);
		}
	}

	public void Start()
	{
		Interface.Add(base.gameObject, "iMenuProfN");
		btn = GameObject.Find("M_ProfN/Border_Cancel");
		mo = (Button_MouseOverEx)btn.AddComponent("Button_MouseOverEx");
		mo.scaleObjects.Add(btn);
		mo.scaleObjects.Add(GameObject.Find("M_ProfN/Button_Cancel"));
		esc = (Button_ProfNCancel)btn.AddComponent("Button_ProfNCancel");
		Interface.Add(btn, "iProfNCanc");
		btn = GameObject.Find("M_ProfN/Border_ButtonCenter01");
		mo = (Button_MouseOverEx)btn.AddComponent("Button_MouseOverEx");
		mo.scaleObjects.Add(btn);
		btnTxt = GameObject.Find("M_ProfN/Button_Ok");
		mo.scaleObjects.Add(btnTxt);
		ok = (Button_ProfNOk)btn.AddComponent("Button_ProfNOk");
		Interface.Add(btn, "iProfNOk");
		okState = true;
		txt = GameObject.Find("MenuProfN/Text_Player");
		nameMesh = txt.GetComponent("SpriteTextMesh") as SpriteTextMesh;
	}

	/// <summary>
	/// Name entry while the dialog is in front: typed characters are added up to maxNameLength,
	/// backspace deletes, the name is shown with a blinking cursor, Ok is enabled only for a name
	/// that is neither blank nor taken, and Ok or Return creates the profile in slot idxNew.
	/// </summary>
	public void Update()
	{
		// A click is processed before the modal check, so it is not lost if the dialog loses focus
		// in the same frame.
		if (ok && ok.done)
		{
			ok.done = false;
			NewPlayer();
		}
		if (!mm) mm = (MenuManager)GlSingleton.I().Get("MenuManager");
		if (!mm || mm.menuActiveModal != "MenuProfN") return;
		// Backspace removes the last character. Printable characters are appended until 12 are
		// reached. For example, "Ann" followed by backspace gives "An", and a 13th character is
		// dropped.
		foreach (char c in Input.inputString)
		{
			if (c == '\b')
			{
				if (playerName.Length > 0) playerName = playerName.Substring(0, playerName.Length - 1);
			}
			else if (c == '\n' || c == '\r')
			{
				// Enter acts like a click on Ok, but only while Ok is enabled.
				if (okState) ok.OnMouseDown();
			}
			else if (playerName.Length < maxNameLength && !char.IsControl(c)) playerName += c;
		}
		if (Time.time >= nexttime)
		{
			cursor = !cursor;
			nexttime = Time.time + deltatime;
		}
		// With playerName "Ann", the label alternates between "Ann_" and "Ann".
		string shown = playerName + (cursor ? "_" : "");
		if (nameMesh.text != shown) nameMesh.Text = shown;
		// Both names are trimmed before comparing. So "  " disables Ok, and " Bob " disables it
		// when a slot already holds "Bob".
		bool enable = playerName.Trim() != string.Empty && !NameDup();
		if (enable != okState) OkState(enable);
		ok.enable = okState;
	}

	public void OkState(bool enable)
	{
		okState = enable;
		if (enable)
		{
			// Enabling restores the collider so the button can be clicked again, and whitens its
			// caption. Disabling destroys the collider and grays the caption.
			btn.AddComponent("MeshCollider");
			btnTxt.renderer.material.SetColor("_Color", Color.white);
			return;
		}
		UnityEngine.Object.Destroy((UnityEngine.Object)RuntimeServices.Coerce(btn.collider, typeof(UnityEngine.Object)));
		btnTxt.renderer.material.SetColor("_Color", Color.gray);
	}

	public bool NameDup()
	{
		bool result = false;
		string trimmedName = playerName.Trim();
		string slotName = null;
		for (int i = 1; i <= PlayerProp.maxPlayers; i++)
		{
			string[] playerNames = PlayerProp.namelist;
			// Every slot is compared, including empty ones. A blank name would match an empty
			// slot, but Update already rejects blank names.
			slotName = playerNames[i - 1].Trim();
			if (slotName == trimmedName)
			{
				result = true;
				break;
			}
		}
		return result;
	}

	public void NewPlayer()
	{
		string trimmedName = playerName.Trim();
		// On failure nothing is reset, so the typed name and the target slot remain.
		if (PlayerProp.CreatePlayer(trimmedName, idxNew))
		{
			PlayerProp.ChangeActivePlayer(idxNew, true);
			// Must run before playerName is cleared, because DisplayPlayer reads playerName.
			DisplayPlayer();
			playerName = string.Empty;
			idxNew = -1;
			needupdate = true;
		}
	}

	public void DisplayPlayer()
	{
		GlSingleton glSingleton = GlSingleton.I();
		string trimmedName = playerName.Trim();
		glSingleton.SetText("MenuMain/Text_Player", trimmedName);
	}

	public void Main()
	{
	}
}
