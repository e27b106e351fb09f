/*
 * Keeps track of which main window and which modal window are shown, and moves, fades, scales or
 * page-flips their GameObjects to and from a shared centre point. Windows are MenuElement entries
 * looked up by name in menuHash, and each public Show or Hide entry picks the modal or main path
 * from the element's modal flag. The coroutine entries raise the shared ButtonsBusy flag for as
 * long as they run, while the Quick entries swap windows within the frame and do not animate. A
 * switch usually updates menuActive or menuActiveModal and their backups first, then sends
 * BroadcastChangeWindow and per-window InterfaceEvent messages, and only then moves objects, so
 * state queries already report the new window while it is still animating.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class MenuManager : MonoBehaviour
{
	
	/// <summary>
	/// Name of the main window now shown; string.Empty means none. "MenuMain" gets special handling
	/// on show and hide: PauseAll messages and menu music.
	/// </summary>
	public string menuActive = "MenuMain";
	
	/// <summary>
	/// Name of the open modal window, or string.Empty when none is open. While it is empty,
	/// CheckActive reports the main window instead.
	/// </summary>
	public string menuActiveModal = string.Empty;
	
	/// <summary>
	/// Previous value of menuActive, copied at each main switch. CallInterfaceEvents uses it to
	/// send that window state 0.
	/// </summary>
	public string menuBackupActive = string.Empty;
	
	public string menuBackupActiveModal = string.Empty;
	
	/// <summary>
	/// Maps a window name to its MenuElement. The public entry points treat an unknown name, which
	/// gives null, as a no-op. The private paths cast and dereference without a check, so they need
	/// a registered name.
	/// </summary>
	public Hashtable menuHash = new Hashtable();
	
	private GameObject fadePlane;
	
	private FaderShower faderShower;
	
	/// <summary>
	/// World position of the "Center" object, read in Awake. Shown windows get its x and y and keep
	/// their own z.
	/// </summary>
	public Vector3 cntr;
	
	/// <summary>
	/// Seconds for full tweens and fades. Modal moves and hide slides use half of it.
	/// </summary>
	public float delay = 0.9f;
	
	/// <summary>
	/// Seconds the show coroutines wait after starting their animations. With the default values
	/// this is shorter than delay, so ButtonsBusy clears before a full tween has ended.
	/// </summary>
	public float delayFaster = 0.5f;

	/// <summary>
	/// Set by a new MenuShow to ask the running one to stop. The running one clears it once it has
	/// stopped its tween.
	/// </summary>
	public bool stopshow = false;
	
	public bool stopfade = false;
	
	/// <summary>
	/// True while a MenuShow fade-in is running. menufade plays the same role for MenuFade.
	/// </summary>
	public bool menushow = false;
	
	public bool menufade = false;

	/// <summary>
	/// Must run before any show or hide, because cntr, fadePlane and faderShower are only filled
	/// here. It also re-registers ButtonsBusy as false so the flag starts cleared.
	/// </summary>
	public void Awake()
	{
		GlSingleton.I().ReReg("ButtonsBusy", false);
		cntr = GlSingleton.I().GetGO("Center").transform.position;
		fadePlane = GlSingleton.I().GetGO("FadePlane");
		faderShower = (FaderShower)GlSingleton.I().Get("FaderShower");
	}

	/// <summary>
	/// Sends state 0 for both backups first, then 1 for the window on top: the modal if one is
	/// open, otherwise the main window. Because the current windows are sent last, their state wins
	/// when a backup has the same name. Example: a modal "MenuAbort" opened over "MenuMain" gives
	/// iMenuAbort 1 and iMenuMain 0.
	/// </summary>
	public void CallInterfaceEvents()
	{
		Msg.Call("InterfaceEvent", "MenuManager", "i" + menuBackupActiveModal, 0);
		Msg.Call("InterfaceEvent", "MenuManager", "i" + menuBackupActive, 0);
		if (menuActiveModal == string.Empty)
		{
			Msg.Call("InterfaceEvent", "MenuManager", "i" + menuActiveModal, 0);
			Msg.Call("InterfaceEvent", "MenuManager", "i" + menuActive, 1);
		}
		else
		{
			Msg.Call("InterfaceEvent", "MenuManager", "i" + menuActiveModal, 1);
			Msg.Call("InterfaceEvent", "MenuManager", "i" + menuActive, 0);
		}
	}

	/// <summary>
	/// Positions the two slider markers from the stored sound settings before MenuAbort slides in.
	/// </summary>
	public void ShowAbort()
	{
		TuneAbort();
		StartCoroutine_Auto(ShowWindow("MenuAbort"));
	}

	/// <summary>
	/// Same marker update as ShowAbort, but the window appears in place with no animation.
	/// </summary>
	public void ShowAbortQuick()
	{
		TuneAbort();
		ShowWindowQuick("MenuAbort");
	}
	
	/// <summary>
	/// ButtonsBusy stays true until the chosen path's coroutine finishes, including its final
	/// delayFaster wait. For an unknown name the flag is only set and cleared.
	/// </summary>
	public IEnumerator ShowWindow(string nname)
	{
		GlSingleton.I().Set("ButtonsBusy", true);
		MenuElement menu = (MenuElement)menuHash[nname];
		if (menu != null)
		{
			if (menu.modal)
			{
				yield return StartCoroutine_Auto(ShowWindowModal(nname));
			}
			else
			{
				yield return StartCoroutine_Auto(ShowWindowMain(nname));
			}
		}
		GlSingleton.I().Set("ButtonsBusy", false);
	}

	/// <summary>
	/// For a modal window, name2's element supplies the entry direction and transition. The main
	/// path ignores name2.
	/// </summary>
	public IEnumerator ShowWindow1(string nname, string name2)
	{
		GlSingleton.I().Set("ButtonsBusy", true);
		MenuElement menu = (MenuElement)menuHash[nname];
		if (menu != null)
		{
			if (menu.modal)
			{
				yield return StartCoroutine_Auto(ShowWindowModal(nname, name2));
			}
			else
			{
				yield return StartCoroutine_Auto(ShowWindowMain(nname));
			}
		}
		GlSingleton.I().Set("ButtonsBusy", false);
	}
	
	/// <summary>
	/// Swaps in a different transition for one show only, then restores the stored one after
	/// ShowWindow returns. It sets no ButtonsBusy itself, because ShowWindow does that.
	/// </summary>
	public IEnumerator ShowWindow2(string nname, string newtransition)
	{
		MenuElement menu = (MenuElement)menuHash[nname];
		if (menu != null)
		{
			string transit = menu.transition;
			menu.transition = newtransition;
			yield return StartCoroutine_Auto(ShowWindow(nname));
			menu.transition = transit;
		}
	}
	
	/// <summary>
	/// Main windows go through ShowWindowMainRetry here, which redraws the window without changing
	/// menuActive or moving the previous window.
	/// </summary>
	public IEnumerator ShowWindow3(string nname)
	{
		GlSingleton.I().Set("ButtonsBusy", true);
		MenuElement menu = (MenuElement)menuHash[nname];
		if (menu != null)
		{
			if (menu.modal)
			{
				yield return StartCoroutine_Auto(ShowWindowModal(nname));
			}
			else
			{
				yield return StartCoroutine_Auto(ShowWindowMainRetry(nname));
			}
		}
		GlSingleton.I().Set("ButtonsBusy", false);
	}
	
	/// <summary>
	/// Hiding a name that is not the current main or modal window leaves everything as it is; only
	/// the busy flag toggles.
	/// </summary>
	public IEnumerator HideWindow(string nname)
	{
		GlSingleton.I().Set("ButtonsBusy", true);
		MenuElement menu = (MenuElement)menuHash[nname];
		if (menu != null)
		{
			if (menu.modal)
			{
				yield return StartCoroutine_Auto(HideWindowModal(nname));
			}
			else
			{
				yield return StartCoroutine_Auto(HideWindowMain(nname));
			}
		}
		GlSingleton.I().Set("ButtonsBusy", false);
	}
	
	/// <summary>
	/// Synchronous counterpart of ShowWindow. It sets no ButtonsBusy and never waits, though modal
	/// moves still land one frame later through StopAndMove.
	/// </summary>
	public void ShowWindowQuick(string nname)
	{
		MenuElement menu = (MenuElement)menuHash[nname];
		if (menu != null)
		{
			if (menu.modal)
				ShowWindowQuickModal(nname);
			else
				ShowWindowQuickMain(nname);
		}
	}
	
	/// <summary>
	/// Synchronous counterpart of HideWindow, with the same no-op for unknown or inactive names.
	/// </summary>
	public void HideWindowQuick(string nname)
	{
		MenuElement menu = (MenuElement)menuHash[nname];
		if (menu != null)
		{
			if (menu.modal)
				HideWindowQuickModal(nname);
			else
				HideWindowQuickMain(nname);
		}
	}
	
	/// <summary>
	/// True only for the window on top: the modal if one is open, else the main window. The null
	/// check exists because a Hashtable lookup with a null key throws, so null gives false. An
	/// empty name passes the registration test, so CheckActive("") is true whenever no modal is
	/// open.
	/// </summary>
	public bool CheckActive(string nname)
	{
		MenuElement menu = null;
		if (nname is not null)
			menu = (MenuElement)menuHash[nname];
		if (menu != null || nname == string.Empty)
		{
			if (menuActive == nname && menuActiveModal == string.Empty)
				return true;
			if (menuActiveModal == nname)
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// Compares against menuActive only, so it is also true for a main window that is covered by a
	/// modal.
	/// </summary>
	public bool CheckActiveMain(string nname)
	{
		MenuElement menu = null;
		if (nname is not null)
			menu = (MenuElement)menuHash[nname];
		if (menu != null || nname == string.Empty)
			if (menuActive == nname)
				return true;
		return false;
	}
	
	/// <summary>
	/// An empty name is true exactly when no modal is open.
	/// </summary>
	public bool CheckActiveModal(string nname)
	{
		MenuElement menu = null;
		if (nname is not null)
			menu = (MenuElement)menuHash[nname];
		if (menu != null || nname == string.Empty)
			if (menuActiveModal == nname)
				return true;
		return false;
	}
	
	/// <summary>
	/// Places each marker along its arrow at val times the usable length. The left end, pzx, is the
	/// arrow's x minus half of that length. The first block handles the effect volume and the
	/// second block handles the music volume in the same way.
	/// </summary>
	private void TuneAbort()
	{
		GameObject arr;
		float szx, pzx, abortx;
		Vector3 ptab;
		GameObject diam;
		GameObject border;

		// sound values
		float val = GlSingleton.I().GetConfigFloat("SndEffect");
		arr = GlSingleton.I().Get("AbortBorder_ArrowSV") as GameObject;
		szx = arr.transform.lossyScale.x - 0.5f;
		pzx = arr.transform.position.x - szx * 0.5f;
		diam = GlSingleton.I().Get("AbortDiam_SV") as GameObject;
		border = GlSingleton.I().Get("AbortBorder_SV") as GameObject;
		// Example: an arrow with world x-scale 4.5 at x = 2 gives szx = 4 and pzx = 0. A val of
		// 0.25 then puts both marker and border at x = 1.
		abortx = val * szx + pzx;
		ptab = diam.transform.position;
		ptab.x = abortx;
		diam.transform.position = ptab;
		abortx = val * szx + pzx;
		ptab = border.transform.position;
		ptab.x = abortx;
		border.transform.position = ptab;

		// music values
		val = GlSingleton.I().GetConfigFloat("SndMusic");
		arr = GlSingleton.I().Get("AbortBorder_ArrowMV") as GameObject;
		szx = arr.transform.lossyScale.x - 0.5f;
		pzx = arr.transform.position.x - szx * 0.5f;
		diam = GlSingleton.I().Get("AbortDiam_MV") as GameObject;
		border = GlSingleton.I().Get("AbortBorder_MV") as GameObject;
		abortx = val * szx + pzx;
		ptab = diam.transform.position;
		ptab.x = abortx;
		diam.transform.position = ptab;
		abortx = val * szx + pzx;
		ptab = border.transform.position;
		ptab.x = abortx;
		border.transform.position = ptab;
	}
	
	/// <summary>
	/// Does nothing unless nname is the open modal. State is cleared before the move, so
	/// CheckActive reports the main window at once. The window leaves along its direction by half
	/// its size plus 5 across and 3.75 down.
	/// </summary>
	private void HideWindowQuickModal(string nname)
	{
		if (nname == menuActiveModal)
		{
			Msg.Call("BroadcastChangeWindow");
			menuBackupActiveModal = menuActiveModal;
			menuActiveModal = string.Empty;
			CallInterfaceEvents();
			Vector3 vec = new Vector3();
			MenuElement menu = (MenuElement)menuHash[nname];
			float sw = menu.size.x * 0.5f + 5;
			float sh = menu.size.y * 0.5f + 3.75f;
			// A "Scale" window always leaves to the right, using a direction of (1, 0), instead of
			// its own direction.
			if (menu.transition == "Scale")
			{
				vec = new Vector3(cntr.x + sw * 1, cntr.y, menu.obj.transform.position.z);
			}
			else
			{
				vec = new Vector3(cntr.x + sw * menu.direction.x, cntr.y + sh * menu.direction.y, menu.obj.transform.position.z);
			}
			StartCoroutine_Auto(StopAndMove(menu.obj, vec));
			// Switched off immediately, because in this path no other modal remains open.
			fadePlane.active = false;
			if (Stat.isLog)
				Debug.Log("fadePlane.active = false;");
		}
	}
	
	/// <summary>
	/// Waits one frame after stopping the tweens before writing the position. This way the write
	/// comes after the stop has taken effect, and a tween still updating in this frame cannot
	/// overwrite it.
	/// </summary>
	public IEnumerator StopAndMove(GameObject obj, Vector3 v)
	{
		iTween.stop(obj);
		yield return null;
		obj.transform.position = v;
	}
	
	/// <summary>
	/// Slides the window out along its own direction. Example: size (8, 6), direction (1, 0) and
	/// centre (0, 0) give sw = 9, so the window goes to (9, 0).
	/// </summary>
	private void HideWindowQuickMain(string nname)
	{
		if (nname == menuActive)
		{
			Msg.Call("BroadcastChangeWindow");
			menuBackupActive = menuActive;
			menuActive = string.Empty;
			CallInterfaceEvents();
			MenuElement menu = (MenuElement)menuHash[nname];
			Vector3 vec = new Vector3();
			float sw = menu.size.x * 0.5f + 5;
			float sh = menu.size.y * 0.5f + 3.75f;
			vec = new Vector3(cntr.x + sw * menu.direction.x, cntr.y + sh * menu.direction.y, menu.obj.transform.position.z);
			StartCoroutine_Auto(StopAndMove(menu.obj, vec));
		}
	}
	
	/// <summary>
	/// The previous modal is pushed out along its own direction, but the offset uses the new
	/// window's size. The fade plane is switched on at 0.5 only when no modal was open before.
	/// </summary>
	private void ShowWindowQuickModal(string nname)
	{
		Vector3 vec = new Vector3();
		string oldmenuActiveModal = this.menuActiveModal;
		MenuElement oldmenu = null;
		// Needed because a Hashtable lookup with a null key throws.
		if (oldmenuActiveModal is not null)
			oldmenu = (MenuElement)menuHash[oldmenuActiveModal];
		if (oldmenuActiveModal != nname)
		{
			Msg.Call("BroadcastChangeWindow");
			menuBackupActiveModal = menuActiveModal;
			menuActiveModal = nname;
			CallInterfaceEvents();
			MenuElement menu = (MenuElement)menuHash[nname];
			float sw = menu.size.x * 0.5f + 5;
			float sh = menu.size.y * 0.5f + 3.75f;
			vec = new Vector3(cntr.x, cntr.y, menu.obj.transform.position.z);
			StartCoroutine_Auto(StopAndMove(menu.obj, vec));
			if (Stat.isLog)
				Debug.Log("____ quick show window " + nname + " to " + vec);
			if (oldmenuActiveModal != string.Empty)
			{
				vec = new Vector3(cntr.x + sw * oldmenu.direction.x, cntr.y + sh * oldmenu.direction.y, oldmenu.obj.transform.position.z);
				StartCoroutine_Auto(StopAndMove(oldmenu.obj, vec));
			}
			else
			{
				fadePlane.active = true;
				faderShower.QuickFadeShow(fadePlane, 0.5f);
				if (Stat.isLog)
					Debug.Log("fadePlane.active = true; set alpha 0.5");
			}
		}
	}
	
	/// <summary>
	/// Positions are written directly rather than through StopAndMove, so tweens already running on
	/// either window are not stopped. Showing "MenuMain" unpauses it, and replacing it pauses it.
	/// </summary>
	private void ShowWindowQuickMain(string nname)
	{
		Vector3 vec = new Vector3();
		string oldmenuActive = this.menuActive;
		MenuElement oldmenu = null;
		if (oldmenuActive is not null)
			oldmenu = (MenuElement)menuHash[oldmenuActive];
		if (oldmenuActive != nname)
		{
			Msg.Call("BroadcastChangeWindow");
			menuBackupActive = menuActive;
			menuActive = nname;
			CallInterfaceEvents();
			MenuElement menu = (MenuElement)menuHash[nname];
			if (nname == "MenuMain")
				menu.obj.SendMessage("PauseAll", false, SendMessageOptions.DontRequireReceiver);
			if (oldmenuActive == "MenuMain")
				oldmenu.obj.SendMessage("PauseAll", true, SendMessageOptions.DontRequireReceiver);
			vec = new Vector3(cntr.x, cntr.y, menu.obj.transform.position.z);
			menu.obj.transform.position = vec;
			if (Stat.isLog)
				Debug.Log("____ quick show window " + nname + " to " + vec);
			if (oldmenuActive != string.Empty)
			{
				float sw = oldmenu.size.x * 0.5f + 5;
				float sh = oldmenu.size.y * 0.5f + 3.75f;
				vec = new Vector3(cntr.x + sw * oldmenu.direction.x, cntr.y + sh * oldmenu.direction.y, oldmenu.obj.transform.position.z);
				oldmenu.obj.transform.position = vec;
			}
		}
	}

	/// <summary>
	/// Asking again for the modal that is already open does nothing. Otherwise the new modal starts
	/// on the side opposite its direction and moves to the centre over delay, passing its
	/// transition string to iTween. A previous modal leaves over half of delay.
	/// </summary>
	private IEnumerator ShowWindowModal(string nname)
	{
		Vector3 vec = new Vector3();
		string oldmenuActiveModal = this.menuActiveModal;
		MenuElement oldmenu = null;
		if (oldmenuActiveModal != string.Empty)
			oldmenu = (MenuElement)menuHash[oldmenuActiveModal];
		if (oldmenuActiveModal != nname)
		{
			Msg.Call("BroadcastChangeWindow");
			menuBackupActiveModal = menuActiveModal;
			menuActiveModal = nname;
			CallInterfaceEvents();
			MenuElement menu = (MenuElement)menuHash[nname];
			float sw = menu.size.x * 0.5f + 5;
			float sh = menu.size.y * 0.5f + 3.75f;
			vec = new Vector3(cntr.x, cntr.y, menu.obj.transform.position.z);
			if (Stat.isLog)
				Debug.Log("Show modal window " + nname);
			if (menu.transition is not null)
			{
				// Example: size (8, 6), direction (1, 0) and centre (0, 0) start the window at
				// (-9, 0), so it enters moving toward +x.
				Vector3 startvec = new Vector3(cntr.x - sw * menu.direction.x, cntr.y - sh * menu.direction.y, menu.obj.transform.position.z);
				yield return StartCoroutine_Auto(StopAndMove(menu.obj, startvec));
				// A "Scale" window is shrunk to 0.01 of its scale and grown back to its stored
				// scale. It stays wherever StopAndMove placed it.
				if (menu.transition == "Scale")
				{
					Vector3 scale = menu.obj.transform.localScale;
					menu.obj.transform.localScale = Vector3.one * 0.01f;
					iTween.scaleTo(menu.obj, new Hash{{"time", delay}, {"scale", scale}});
				}
				else
				{
					iTween.moveTo(menu.obj, new Hash{{"time", delay}, {"isLocal", false}, {"position", vec}, {"transition", menu.transition}});
				}
			}
			else
			{
				StartCoroutine_Auto(StopAndMove(menu.obj, vec));
			}
			// When the new modal has a transition, the old one leaves along the new window's
			// direction, so both travel the same way.
			if (oldmenuActiveModal != string.Empty)
			{
				sw = oldmenu.size.x * 0.5f + 5;
				sh = oldmenu.size.y * 0.5f + 3.75f;
				if (menu.transition is not null)
					vec = new Vector3(cntr.x + sw * menu.direction.x, cntr.y + sh * menu.direction.y, oldmenu.obj.transform.position.z);
				else
					vec = new Vector3(cntr.x + sw * oldmenu.direction.x, cntr.y + sh * oldmenu.direction.y, oldmenu.obj.transform.position.z);
				// The frame between stop and moveTo lets the stop take effect before the new tween
				// starts.
				iTween.stop(oldmenu.obj);
				yield return null;
				iTween.moveTo(oldmenu.obj, new Hash{{"time", delay * 0.5f}, {"isLocal", false}, {"position", vec}});
			}
			else
			{
				fadePlane.active = false;
				faderShower.StartCoroutine_Auto(faderShower.ActShow(fadePlane, 0.5f, delay * 0.5f));
				if (Stat.isLog)
					Debug.Log("fadePlane.active = true; set alpha 0.5 by fadein 0.5s");
			}
			// Keeps ButtonsBusy raised for the caller until this wait ends.
			yield return new WaitForSeconds(delayFaster);
		}
	}

	/// <summary>
	/// The direction taken from name2 is negated. Example: a name2 direction of (1, 0) makes the
	/// window enter from +x and send the old modal toward -x, which is the reverse of a normal show
	/// with name2's settings.
	/// </summary>
	private IEnumerator ShowWindowModal(string nname, string name2)
	{
		Vector3 vec = new Vector3();
		string oldmenuActiveModal = this.menuActiveModal;
		MenuElement oldmenu = null;
		MenuElement menu2 = null;
		menu2 = (MenuElement)menuHash[name2];
		if (oldmenuActiveModal != string.Empty)
			oldmenu = (MenuElement)menuHash[oldmenuActiveModal];
		if (oldmenuActiveModal != nname)
		{
			Msg.Call("BroadcastChangeWindow");
			menuBackupActiveModal = menuActiveModal;
			menuActiveModal = nname;
			CallInterfaceEvents();
			MenuElement menu = (MenuElement)menuHash[nname];
			float sw = menu.size.x * 0.5f + 5;
			float sh = menu.size.y * 0.5f + 3.75f;
			vec = new Vector3(cntr.x, cntr.y, menu.obj.transform.position.z);
			if (Stat.isLog)
				Debug.Log("Show modal window " + nname);
			if (menu2.transition is not null)
			{
				Vector3 startvec = new Vector3(cntr.x - sw * menu2.direction.x * -1, cntr.y - sh * menu2.direction.y * -1, menu.obj.transform.position.z);
				yield return StartCoroutine_Auto(StopAndMove(menu.obj, startvec));
				iTween.moveTo(menu.obj, new Hash{{"time", delay}, {"isLocal", false}, {"position", vec}, {"transition", menu2.transition}});
			}
			else
			{
				StartCoroutine_Auto(StopAndMove(menu.obj, vec));
			}
			if (oldmenuActiveModal != string.Empty)
			{
				sw = oldmenu.size.x * 0.5f + 5;
				sh = oldmenu.size.y * 0.5f + 3.75f;
				if (menu.transition is not null)
					vec = new Vector3(cntr.x + sw * menu2.direction.x * -1, cntr.y + sh * menu2.direction.y * -1, oldmenu.obj.transform.position.z);
				else
					vec = new Vector3(cntr.x + sw * oldmenu.direction.x, cntr.y + sh * oldmenu.direction.y, oldmenu.obj.transform.position.z);
				iTween.stop(oldmenu.obj);
				yield return null;
				iTween.moveTo(oldmenu.obj, new Hash{{"time", delay * 0.5f}, {"isLocal", false}, {"position", vec}});
			}
			else
			{
				fadePlane.active = false;
				faderShower.StartCoroutine_Auto(faderShower.ActShow(fadePlane, 0.5f, delay * 0.5f));
				if (Stat.isLog)
					Debug.Log("fadePlane.active = true; set alpha 0.5 by fadein 0.5s");
			}
			yield return new WaitForSeconds(delayFaster);
		}
	}
	
	/// <summary>
	/// Copies the ScreenRect area of the current render target into a new RGB24 texture. A read
	/// error is only logged, and the texture is still applied and returned. The caller owns the
	/// texture and must destroy it.
	/// </summary>
	public Texture2D ReadScreen()
	{
		Rect wrect = (Rect)GlSingleton.I().Get("ScreenRect");
		Texture2D rtexture = new Texture2D((int)wrect.width, (int)wrect.height, TextureFormat.RGB24, false);
		try
		{
			rtexture.ReadPixels(wrect, 0, 0, false);
		}
		catch (Exception excep)
		{
			Debug.LogError("Error in RollPage(ReadPixels): " + excep.Message);
		}
		rtexture.Apply();
		return rtexture;
	}

	/// <summary>
	/// Switches the main window with one of four transitions, chosen by the new window's transition
	/// string: "Fade", "Flip", "Obscure", or else a slide. Repeating the current name does nothing.
	/// State and messages change before any animation, so MenuFade's CheckActiveMain test sees the
	/// new window.
	/// </summary>
	private IEnumerator ShowWindowMain(string nname)
	{
		Vector3 vec = new Vector3();
		string oldmenuActive = this.menuActive;
		MenuElement menu = null;
		MenuElement oldmenu = null;
		string transit = string.Empty;
		string oldtransit = string.Empty;
		if (oldmenuActive is not null)
			oldmenu = (MenuElement)menuHash[oldmenuActive];
		if (oldmenuActive != nname)
		{
			Msg.Call("BroadcastChangeWindow");
			menuBackupActive = menuActive;
			menuActive = nname;
			CallInterfaceEvents();
			menu = (MenuElement)menuHash[nname];
			transit = menu.transition;
			if (oldmenu is not null)
				oldtransit = oldmenu.transition;
			if (nname == "MenuMain")
				menu.obj.SendMessage("PauseAll", false, SendMessageOptions.DontRequireReceiver);
			if (oldmenuActive == "MenuMain")
				oldmenu.obj.SendMessage("PauseAll", true, SendMessageOptions.DontRequireReceiver);
			float sw = menu.size.x * 0.5f + 5;
			float sh = menu.size.y * 0.5f + 3.75f;
			float oldsw = 0f;
			float oldsh = 0f;
			// The old window's size is only read when there was one; otherwise both offsets stay
			// 0.
			if (oldmenuActive != string.Empty)
			{
				oldsw = oldmenu.size.x * 0.5f + 5;
				oldsh = oldmenu.size.y * 0.5f + 3.75f;
			}
			vec = new Vector3(cntr.x, cntr.y, menu.obj.transform.position.z);
			if (Stat.isLog)
				Debug.Log("Show main window " + nname);
			// The new window is placed at once and faded in by MenuShow. The old window fades out,
			// or is covered when its own transition is "Obscure", and then ends up off screen, 2
			// units past its usual spot on both axes.
			if (transit == "Fade")
			{
				menu.obj.transform.position = vec;
				StartCoroutine_Auto(MenuShow(nname));
				if (oldmenuActive != string.Empty)
				{
					vec = new Vector3(cntr.x + oldsw * oldmenu.direction.x + 2, cntr.y + oldsh * oldmenu.direction.y + 2, oldmenu.obj.transform.position.z);
					if (oldtransit == "Obscure")
						StartCoroutine_Auto(ObscureShow(oldmenu, vec));
					else
						StartCoroutine_Auto(MenuFade(oldmenuActive, vec));
				}
				yield return new WaitForSeconds(delayFaster);
			}
			else if (transit == "Flip")
			{
				// FlipPageProcess works as a lock. A flip started while another runs polls every
				// 0.01 s until FinishFlip or the no-page branch clears it.
				if (GlSingleton.I().Cont("FlipPageProcess"))
				{
					while (GlSingleton.I().GetBoolean("FlipPageProcess"))
					{
						yield return new WaitForSeconds(0.01f);
					}
				}
				GlSingleton.I().ReReg("FlipPageProcess", true);
				GameObject rollplane = (GameObject)GlSingleton.I().Get("RollPage");
				Renderer rpr = null;
				if (rollplane)
				{
					Vector3 rollpos = rollplane.transform.position;
					rollpos.x = rollpos.x + 100;
					rollplane.transform.position = rollpos;
					rollplane.animation.Stop("roll");
					rollplane.animation.Rewind("roll");
					rpr = (Renderer)rollplane.GetComponentInChildren(typeof(SkinnedMeshRenderer));
					rpr.renderer.enabled = false;
					rollpos = rollplane.transform.position;
					rollpos.x = rollpos.x - 100;
					rollplane.transform.position = rollpos;
					Rect wrect = (Rect)GlSingleton.I().Get("ScreenRect");
					Texture2D rtexture = new Texture2D((int)wrect.width, (int)wrect.height, TextureFormat.RGB24, false);
					// ReadPixels runs after the frame has finished rendering. The page renderer
					// was disabled first, so the capture shows the old windows without the page
					// itself.
					yield return new WaitForEndOfFrame();
					rtexture.ReadPixels(wrect, 0, 0, false);
					rtexture.Apply();
					yield return null;
					rpr.renderer.material.mainTexture = rtexture;
					rollpos = rollplane.transform.position;
					rollpos.x = cntr.x;
					rollplane.transform.position = rollpos;
					rollpos = rollplane.transform.position;
					rollpos.y = cntr.y;
					rollplane.transform.position = rollpos;
					rpr.renderer.enabled = true;
					// The roll animation plays for one frame and is then stopped, so the page
					// shows the captured screen in its starting pose. It covers the centre while
					// the windows are swapped behind it.
					rollplane.animation["roll"].speed = 1.5f;
					rollplane.animation.Play();
					yield return new WaitForEndOfFrame();
					rollplane.animation.Stop();
					// Stays true until FinishFlip has destroyed the captured texture.
					GlSingleton.I().ReReg("FlipPageEnable", true);
				}
				// Game screens wait until the level or story load has cleared "BackOnLoad", so the
				// loaded background and music below are the new ones; without the key the loop
				// does not wait.
				if ((nname == "GamePlay" || nname == "MenuStory"))
				{
					while(GlSingleton.I().Cont("BackOnLoad") && GlSingleton.I().GetBoolean("BackOnLoad"))
					{
						yield return new WaitForSeconds(0.03f);
					}
				}
				// The main menu always gets menu music. Other windows get the background and music
				// stored under the Loaded keys, and an empty value skips them.
				if (nname == "MenuMain")
					((BackgroundMusicPlayer)GlSingleton.I().Get("BackgroundMusicPlayer")).Go("MenuMusic");
				else if (GlSingleton.I().Cont("LoadedBackground"))
				{
					string background = GlSingleton.I().GetString("LoadedBackground");
					if (background != string.Empty)
						((BackgroundManager)GlSingleton.I().Get("BackgroundManager")).ShowBG(background);
				}
				if (nname != "MenuMain" && GlSingleton.I().Cont("LoadedMusic"))
				{
					string music = GlSingleton.I().GetString("LoadedMusic");
					if (music != string.Empty)
						((BackgroundMusicPlayer)GlSingleton.I().Get("BackgroundMusicPlayer")).Go(music);
				}
				Msg.Call("ForcedHide");
				menu.obj.transform.position = vec;
				faderShower.QuickShow(menu.obj);
				if (oldmenuActive != string.Empty)
				{
					vec = new Vector3(cntr.x + oldsw * oldmenu.direction.x + 2, cntr.y + oldsh * oldmenu.direction.y + 2, oldmenu.obj.transform.position.z);
					oldmenu.obj.transform.position = vec;
				}
				// Any open modal is closed instantly under the page, so it does not show once the
				// page rolls away.
				if (menuActiveModal != string.Empty)
					HideWindowQuickModal(menuActiveModal);
				// FinishFlip releases the lock after the animation. Without a page object the lock
				// is released here at once.
				if (rollplane)
				{
					rollplane.animation["roll"].speed = 1.5f;
					rollplane.animation.Play("roll");
					StartCoroutine_Auto(FinishFlip(rollplane, rpr));
				}
				else
					GlSingleton.I().ReReg("FlipPageProcess", false);
				yield return new WaitForSeconds(delayFaster);
			}
			else if (transit == "Obscure")
			{
				// The new window's move to the centre is hidden behind ObscurePlane. The old
				// window fades out through MenuFade.
				StartCoroutine_Auto(ObscureFade(menu, vec));
				if (oldmenuActive != string.Empty)
				{
					vec = new Vector3(cntr.x + oldsw * oldmenu.direction.x, cntr.y + oldsh * oldmenu.direction.y, oldmenu.obj.transform.position.z);
					StartCoroutine_Auto(MenuFade(oldmenuActive, vec));
				}
				yield return new WaitForSeconds(delayFaster);
			}
			else
			{
				// Slides the new window in from the side opposite its direction, and pushes the
				// old one out along the new window's direction over half of delay. Without a
				// transition, both windows jump into place and the method returns without waiting.
				bool needsecondwaiter = false;
				if (menu.transition is not null)
				{
					vec = new Vector3(cntr.x - sw * menu.direction.x, cntr.y - sh * menu.direction.y, menu.obj.transform.position.z);
					menu.obj.transform.position = vec;
					vec = new Vector3(cntr.x, cntr.y, menu.obj.transform.position.z);
					iTween.moveTo(menu.obj, new Hash{{"time", delay}, {"isLocal", false}, {"position", vec}, {"transition", menu.transition}});
					needsecondwaiter = true;
				}
				else menu.obj.transform.position = vec;
				if (oldmenuActive != string.Empty)
					if (menu.transition is not null)
					{
						vec = new Vector3(cntr.x + oldsw * menu.direction.x, cntr.y + oldsh * menu.direction.y, oldmenu.obj.transform.position.z);
						iTween.moveTo(oldmenu.obj, new Hash{{"time", delay * 0.5f}, {"isLocal", false}, {"position", vec}});
						needsecondwaiter = true;
					}
					else
					{
						vec = new Vector3(cntr.x + oldsw * oldmenu.direction.x, cntr.y + oldsh * oldmenu.direction.y, oldmenu.obj.transform.position.z);
						oldmenu.obj.transform.position = vec;
					}
				if (needsecondwaiter)
					yield return new WaitForSeconds(delayFaster);
			}
		}
	}
	
	/// <summary>
	/// Shows nname again without touching menuActive, the backups or the previous window, so it can
	/// redraw the current main window. Music is started through GoRetry instead of Go, and an open
	/// modal is still closed during a flip.
	/// </summary>
	private IEnumerator ShowWindowMainRetry(string nname)
	{
		Vector3 vec = new Vector3();
		MenuElement menu = null;
		string transit = string.Empty;
		Msg.Call("BroadcastChangeWindow");
		CallInterfaceEvents();
		menu = (MenuElement)menuHash[nname];
		float sw = menu.size.x * 0.5f + 5;
		float sh = menu.size.y * 0.5f + 3.75f;
		vec = new Vector3(cntr.x, cntr.y, menu.obj.transform.position.z);
		if (Stat.isLog)
			Debug.Log("Show main window " + nname);
		transit = menu.transition;
		if (transit == "Fade")
		{
			menu.obj.transform.position = vec;
			StartCoroutine_Auto(MenuShow(nname));
			yield return new WaitForSeconds(delayFaster);
		}
		else if (transit == "Flip")
		{
			if (GlSingleton.I().Cont("FlipPageProcess"))
			{
				while (GlSingleton.I().GetBoolean("FlipPageProcess"))
				{
					yield return new WaitForSeconds(0.01f);
				}
			}
			GlSingleton.I().ReReg("FlipPageProcess", true);
			GameObject rollplane = (GameObject)GlSingleton.I().Get("RollPage");
			Renderer rpr = null;
			if (rollplane)
			{
				Vector3 rollpos = rollplane.transform.position;
				rollpos.x = rollpos.x + 100;
				rollplane.transform.position = rollpos;
				rollplane.animation.Stop("roll");
				rollplane.animation.Rewind("roll");
				rpr = (Renderer)rollplane.GetComponentInChildren(typeof(SkinnedMeshRenderer));
				rpr.renderer.enabled = false;
				rollpos = rollplane.transform.position;
				rollpos.x = rollpos.x - 100;
				rollplane.transform.position = rollpos;
				Rect wrect = (Rect)GlSingleton.I().Get("ScreenRect");
				Texture2D rtexture = new Texture2D((int)wrect.width, (int)wrect.height, TextureFormat.RGB24, false);
				yield return new WaitForEndOfFrame();
				rtexture.ReadPixels(wrect, 0, 0, false);
				rtexture.Apply();
				yield return null;
				rpr.renderer.material.mainTexture = rtexture;
				rollpos = rollplane.transform.position;
				rollpos.x = cntr.x;
				rollplane.transform.position = rollpos;
				rollpos = rollplane.transform.position;
				rollpos.y = cntr.y;
				rollplane.transform.position = rollpos;
				rpr.renderer.enabled = true;
				rollplane.animation["roll"].speed = 1.5f;
				rollplane.animation.Play();
				yield return new WaitForEndOfFrame();
				rollplane.animation.Stop();
				GlSingleton.I().ReReg("FlipPageEnable", true);
			}
			if ((nname == "GamePlay" || nname == "MenuStory"))
			{
				while(GlSingleton.I().Cont("BackOnLoad") && GlSingleton.I().GetBoolean("BackOnLoad"))
				{
					yield return new WaitForSeconds(0.03f);
				}
			}
			if (nname == "MenuMain")
				((BackgroundMusicPlayer)GlSingleton.I().Get("BackgroundMusicPlayer")).GoRetry("MenuMusic");
			else if (GlSingleton.I().Cont("LoadedBackground"))
			{
				string background = GlSingleton.I().GetString("LoadedBackground");
				if (background != string.Empty)
					((BackgroundManager)GlSingleton.I().Get("BackgroundManager")).ShowBG(background);
			}
			if (nname != "MenuMain" && GlSingleton.I().Cont("LoadedMusic"))
			{
				string music = GlSingleton.I().GetString("LoadedMusic");
				if (music != string.Empty)
					((BackgroundMusicPlayer)GlSingleton.I().Get("BackgroundMusicPlayer")).GoRetry(music);
			}
			Msg.Call("ForcedHide");
			menu.obj.transform.position = vec;
			faderShower.QuickShow(menu.obj);
			if (menuActiveModal != string.Empty)
				HideWindowQuickModal(menuActiveModal);
			if (rollplane)
			{
				rollplane.animation["roll"].speed = 1.5f;
				rollplane.animation.Play("roll");
				StartCoroutine_Auto(FinishFlip(rollplane, rpr));
				// Unlike ShowWindowMain, the wait only happens when a page flip actually ran.
				yield return new WaitForSeconds(delayFaster);
			}
			else
				GlSingleton.I().ReReg("FlipPageProcess", false);
		}
		else if (transit == "Obscure")
		{
			StartCoroutine_Auto(ObscureFade(menu, vec));
			yield return new WaitForSeconds(delayFaster);
		}
		else
		{
			bool needsecondwaiter = false;
			if (menu.transition is not null)
			{
				vec = new Vector3(cntr.x - sw * menu.direction.x, cntr.y - sh * menu.direction.y, menu.obj.transform.position.z);
				menu.obj.transform.position = vec;
				vec = new Vector3(cntr.x, cntr.y, menu.obj.transform.position.z);
				iTween.moveTo(menu.obj, new Hash{{"time", delay}, {"isLocal", false}, {"position", vec}, {"transition", menu.transition}});
				needsecondwaiter = true;
			}
			else menu.obj.transform.position = vec;
			if (needsecondwaiter)
				yield return new WaitForSeconds(delayFaster);
		}
	}

	/// <summary>
	/// Brings ObscurePlane up over delay, moves the window away while it is covered, and then hides
	/// the plane 0.1 s later.
	/// </summary>
	private IEnumerator ObscureShow(MenuElement amenu, Vector3 v)
	{
		GameObject obs = GlSingleton.I().GetGO("ObscurePlane");
		faderShower.StartCoroutine_Auto(faderShower.ActShow(obs, 1f, delay));
		yield return new WaitForSeconds(delay);
		amenu.obj.transform.position = v;
		yield return new WaitForSeconds(0.1f);
		obs.active = false;
	}

	/// <summary>
	/// Same timing as ObscureShow, but it calls ActFade on the plane and moves the window to v, the
	/// centre.
	/// </summary>
	private IEnumerator ObscureFade(MenuElement nmenu, Vector3 v)
	{
		GameObject obs = GlSingleton.I().GetGO("ObscurePlane");
		faderShower.StartCoroutine_Auto(faderShower.ActFade(obs, 1f, delay));
		yield return new WaitForSeconds(delay);
		nmenu.obj.transform.position = v;
		yield return new WaitForSeconds(0.1f);
		obs.active = false;
	}
	
	/// <summary>
	/// Only one fade-out runs at a time. A new call sets stopfade and polls until the running one
	/// has stopped its tween and cleared the flag, then starts its own fade to alpha 0.
	/// </summary>
	private IEnumerator MenuFade(string nname, Vector3 v)
	{
		MenuElement menu = (MenuElement)menuHash[nname];
		if (menu != null)
		{
			if (menufade)
			{
				stopfade = true;
				while (stopfade)
					yield return new WaitForSeconds(0.01f);
			}
			menufade = true;
			iTween.fadeTo(menu.obj, new Hash{{"time", delay}, {"alpha", 0f}});
			float waitendtime = Time.time + delay;
			// Polls every 0.01 s so a stop request is noticed within about one frame instead of
			// after the full delay.
			while (Time.time < waitendtime && !stopfade)
			{
				yield return new WaitForSeconds(0.01f);
			}
			if (stopfade)
			{
				iTween.stop(menu.obj);
				yield return null;
				// If the window became the main window again during the fade, it is left in place
				// rather than moved off screen.
				if (!CheckActiveMain(nname))
					menu.obj.transform.position = v;
				stopfade = false;
			}
			else if (!CheckActiveMain(nname))
					menu.obj.transform.position = v;
			menufade = false;
		}
	}
	
	/// <summary>
	/// Each flip creates a new Texture2D. It is destroyed here once the roll animation has finished
	/// and 0.1 s more have passed, and then both flip flags are cleared.
	/// </summary>
	private IEnumerator FinishFlip(GameObject rp, Renderer rr)
	{
		while (rp.animation.isPlaying)
			yield return new WaitForSeconds(0.01f);
		yield return new WaitForSeconds(0.1f);
		rr.renderer.enabled = false;
		Texture texture = (Texture)rr.renderer.material.mainTexture;
		if (texture)
			GameObject.Destroy(texture);
		GlSingleton.I().ReReg("FlipPageEnable", false);
		GlSingleton.I().ReReg("FlipPageProcess", false);
	}
	
	/// <summary>
	/// Same cancel handshake as MenuFade, using menushow and stopshow, but with 0.1 s polling. A
	/// stopped fade-in does not move the window.
	/// </summary>
	private IEnumerator MenuShow(string nname)
	{
		MenuElement menu = (MenuElement)menuHash[nname];
		if (menu != null)
		{
			if (menushow)
			{
				stopshow = true;
				while (stopshow)
					yield return new WaitForSeconds(0.1f);
			}
			menushow = true;
			iTween.fadeTo(menu.obj, new Hash{{"time", delay}, {"alpha", 1f}});
			float waitendtime = Time.time + delay;
			while (Time.time < waitendtime && !stopshow)
			{
				yield return new WaitForSeconds(0.1f);
			}
			if (stopshow)
			{
				iTween.stop(menu.obj);
				yield return null;
				stopshow = false;
			}
			menushow = false;
		}
	}
	
	/// <summary>
	/// Does nothing unless nname is the open modal. The window leaves toward the side it entered
	/// from, which is cntr minus the offset along its direction, while the fade plane fades out
	/// over half of delay.
	/// </summary>
	private IEnumerator HideWindowModal(string nname)
	{
		if (nname == menuActiveModal)
		{
			Msg.Call("BroadcastChangeWindow");
			menuBackupActiveModal = menuActiveModal;
			menuActiveModal = string.Empty;
			CallInterfaceEvents();
			Vector3 vec = new Vector3();
			MenuElement menu = (MenuElement)menuHash[nname];
			float sw = menu.size.x * 0.5f + 5;
			float sh = menu.size.y * 0.5f + 3.75f;
			vec = new Vector3(cntr.x - sw * menu.direction.x, cntr.y - sh * menu.direction.y, menu.obj.transform.position.z);
			fadePlane.active = true;
			faderShower.StartCoroutine_Auto(faderShower.Fade(fadePlane, 0.5f, delay * 0.5f));
			if (Stat.isLog)
				Debug.Log("fadePlane.active = true; set alpha 0 by fadeout 0.5s");
			if (menu.transition is not null)
			{
				iTween.stop(menu.obj);
				yield return null;
				iTween.moveTo(menu.obj, new Hash{{"time", delay * 0.5f}, {"isLocal", false}, {"position", vec}});
			}
 			else
			{
				StartCoroutine_Auto(StopAndMove(menu.obj, vec));
			}
			// Waits for the move and the fade, plus 0.1 s, before deciding on the fade plane.
			yield return new WaitForSeconds(delay * 0.5f + 0.1f);
			// A modal opened during the wait keeps the plane on; otherwise the plane is switched
			// off.
			if (menuActiveModal == string.Empty)
			{
				fadePlane.active = false;
				if (Stat.isLog)
					Debug.Log("fadePlane.active = false;");
			}
			else
			{
				if (Stat.isLog)
					Debug.Log("fadePlane.active not changed because menuActiveModal = " + menuActiveModal);
			}
		}
	}
	
	/// <summary>
	/// Does nothing unless nname is the current main window. menuActive becomes empty before the
	/// window fades, is covered, or slides out along its own direction.
	/// </summary>
	private IEnumerator HideWindowMain(string nname)
	{
		Vector3 vec = new Vector3();
		string oldmenuActive = this.menuActive;
		MenuElement oldmenu = null;
		if (nname == oldmenuActive)
		{
			Msg.Call("BroadcastChangeWindow");
			menuBackupActive = menuActive;
			menuActive = string.Empty;
			CallInterfaceEvents();
			oldmenu = (MenuElement)menuHash[nname];
			string oldtransit = oldmenu.transition;
			float oldsw = oldmenu.size.x * 0.5f + 5;
			float oldsh = oldmenu.size.y * 0.5f + 3.75f;
			if (oldtransit == "Fade")
			{
				// A faded window ends 2 units past its usual off-screen spot on both axes, as in
				// the "Fade" branch of ShowWindowMain.
				vec = new Vector3(cntr.x + oldsw * oldmenu.direction.x + 2, cntr.y + oldsh * oldmenu.direction.y + 2, oldmenu.obj.transform.position.z);
				faderShower.StartCoroutine_Auto(faderShower.Fade(oldmenu.obj, 1f, delay));
				yield return new WaitForSeconds(delay);
				oldmenu.obj.transform.position = vec;
				yield return new WaitForSeconds(0.1f);
			}
			else if (oldtransit == "Obscure")
			{
				vec = new Vector3(cntr.x + oldsw * oldmenu.direction.x + 2, cntr.y + oldsh * oldmenu.direction.y + 2, oldmenu.obj.transform.position.z);
				GameObject obs = GlSingleton.I().GetGO("ObscurePlane");
				faderShower.StartCoroutine_Auto(faderShower.ActShow(obs, 1f, delay));
				yield return new WaitForSeconds(delay);
				oldmenu.obj.transform.position = vec;
				yield return new WaitForSeconds(0.1f);
				obs.active = false;
			}
			else
			{
				vec = new Vector3(cntr.x + oldsw * oldmenu.direction.x, cntr.y + oldsh * oldmenu.direction.y, oldmenu.obj.transform.position.z);
				if (oldmenu.transition is not null)
				{
					iTween.moveTo(oldmenu.obj, new Hash{{"time", delay * 0.5f}, {"isLocal", false}, {"position", vec}});
				}
				else
				{
					oldmenu.obj.transform.position = vec;
				}
				yield return new WaitForSeconds(delay * 0.5f);
			}
			
			// The main menu is paused only after it has left, matching the pause sent when another
			// window replaces it.
			if (nname == "MenuMain")
				oldmenu.obj.SendMessage("PauseAll", true, SendMessageOptions.DontRequireReceiver);
		}
	}
}
