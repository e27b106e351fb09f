/*
 * Runs the delete-confirmation dialog. Start wires the Delete and Cancel buttons and finds the
 * dialog's name label and the main-menu name label. Update keeps the label equal to the active
 * player's name. It deletes when the static Button_ProfDDel.done flag is set, or when Return,
 * Enter or Delete is pressed while the dialog is in front; Escape goes back to the profile list.
 * After a successful delete it raises needupdate so ConfigProf rebuilds its slot labels. It then
 * returns to the profile list if any named slot remains; otherwise it clears the main label and
 * opens the new-player dialog with the default name.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class ConfigProfD : MonoBehaviour
{
	/// <summary>
	/// Static flag that ConfigProf.CheckList reads and clears. It starts true, so the profile list
	/// is built on the first pass.
	/// </summary>
	public static bool needupdate = true;

	public string[] listStartInterface = new string[2] { "iProfDDel", "iProfDCanc" };

	private GameObject btn;

	private Button_ProfDDel dDel;

	private MenuManager mm;

	private GameObject txt;

	private SpriteTextMesh nameMesh;

	public Button_MouseOverEx mo;

	private GameObject mainName;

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
			Msg.Call("InterfaceEvent", "ConfigProfD", listStartInterface[i], st);
		}
	}

	public void Start()
	{
		Interface.Add(base.gameObject, "iMenuProfD");
		btn = GameObject.Find("M_ProfD/Border_ButtonCenter01");
		mo = (Button_MouseOverEx)btn.AddComponent("Button_MouseOverEx");
		mo.scaleObjects.Add(btn);
		mo.scaleObjects.Add(GameObject.Find("M_ProfD/Button_Delete"));
		dDel = (Button_ProfDDel)btn.AddComponent("Button_ProfDDel");
		Interface.Add(btn, "iProfDDel");
		btn = GameObject.Find("M_ProfD/Border_ButtonCenter");
		mo = (Button_MouseOverEx)btn.AddComponent("Button_MouseOverEx");
		mo.scaleObjects.Add(btn);
		mo.scaleObjects.Add(GameObject.Find("M_ProfD/Button_Cancel"));
		btn.AddComponent("Button_ProfDCanc");
		Interface.Add(btn, "iProfDCanc");
		txt = GameObject.Find("MenuProfD/Text_Player");
		nameMesh = txt.GetComponent("SpriteTextMesh") as SpriteTextMesh;
		mainName = GameObject.Find("MenuMain/Text_Player");
	}

	public void Update()
	{
		GlSingleton glSingleton = GlSingleton.I();
		mm = (MenuManager)RuntimeServices.Coerce(GlSingleton.I().Get("MenuManager"), typeof(MenuManager));
		// The label is rewritten only when the active name differs from what it already shows.
		if (glSingleton.Player().GetActivePlayer() != nameMesh.text)
		{
			GlSingleton.I().SetText(txt, glSingleton.Player().GetActivePlayer());
		}
		// A button click is acted on before the manager and modal checks, so it deletes even if
		// the dialog is not in front.
		if (Button_ProfDDel.done)
		{
			DelPlayer();
		}
		else if ((bool)(UnityEngine.Object)mm && mm.CheckActiveModal("MenuProfD") && !GlSingleton.I().GetBoolean("ButtonsBusy"))
		{
			if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Delete))
			{
				DelPlayer();
			}
			else if (Input.GetKeyDown(KeyCode.Escape))
			{
				ShowProf();
			}
		}
	}

	public void ShowProf()
	{
		mm.StartCoroutine_Auto(mm.ShowWindow1("MenuProf", "MenuProfD"));
	}

	public void DelPlayer()
	{
		GlSingleton glSingleton = GlSingleton.I();
		bool profileLeft = false;
		// The click flag is cleared before the deletion is attempted, so a failed delete waits for
		// another click.
		Button_ProfDDel.done = false;
		// DeletePlayer takes no index, so PlayerProp decides which profile goes. If it returns
		// false, nothing here changes and the dialog stays open.
		if (PlayerProp.DeletePlayer())
		{
			needupdate = true;
			profileLeft = false;
			if ((bool)(UnityEngine.Object)mm)
			{
				// Looks for any slot that still has a name, stopping at the first one found.
				for (int i = 1; i <= PlayerProp.maxPlayers; i++)
				{
					string[] playerNames = PlayerProp.namelist;
					if (playerNames[i - 1] != string.Empty)
					{
						profileLeft = true;
						break;
					}
				}
				if (profileLeft)
				{
					ShowProf();
					return;
				}
				if (Stat.isLog)
				{
					UnityEngine.Debug.Log("ConfigProfD");
				}
				glSingleton.SetText(mainName, string.Empty);
				// With no profiles left, the new-player dialog is opened with its name reset to
				// the default.
				ConfigNewPl.playerName = ConfigNewPl.defaultName;
				mm.StartCoroutine_Auto(mm.ShowWindow("MenuNewPl"));
			}
		}
	}

	public void Main()
	{
	}
}
