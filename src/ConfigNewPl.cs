/*
 * Runs the dialog that asks for the first player's name. Start finds the dialog's objects by scene
 * path, adds a hover-scale component and an Ok-button component to the Ok border, and registers it
 * as "iNewPlOk". GetName, a coroutine, shows "MenuNewPl" through MenuManager only when every name
 * slot is blank, first filling playerName with a localized default. While that menu is the active
 * modal, Update edits the static playerName from keyboard input. When the Ok component reports
 * done, NewPlayer creates and activates player slot 0 and writes the name to the main menu label.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class ConfigNewPl : MonoBehaviour
{
    private MenuManager mm;
    /// <summary>
    /// Holds the name exactly as typed, untrimmed, and is shared by GetName, Update and NewPlayer;
    /// each trims it before testing or using it.
    /// </summary>
    public static string playerName = "";
    public static string defaultName = "Player";
    public static bool needupdate = true; //flag for re-registration of players after restart
    private SpriteTextMesh nameMesh;
    private GameObject btn;
    private GameObject txt;
    private Button_NewPlOk ok;
    private bool cursor = true;
    private Hashtable texts = null;
    /// <summary>
    /// Time.time at which the cursor next toggles; with deltatime 0.5 it blinks on and off every
    /// half second.
    /// </summary>
    private float nexttime = 0;
    private float deltatime = 0.5f;
    public Button_MouseOverEx mo;
    private GameObject mainName;
    private GameObject btnTxt;
    /// <summary>
    /// Mirrors whether the Ok button currently has a collider and white text; only OkState changes
    /// it.
    /// </summary>
    private bool okState = false;
    private const int maxNameLength = 12;


    
  /// <summary>
  /// The one name InterfaceState reports on, matching the name Start registers the Ok border under.
  /// </summary>
  public string[] listStartInterface = new string[]
  {
    "iNewPlOk"
  };
  public void OnEnable () 
  {
    Msg.AddListener(this.gameObject, "InterfaceState", InterfaceState);
  }
  public void OnDisable()
  {
        Msg.RemoveListener (this.gameObject, "InterfaceState", InterfaceState);
   }
  /// <summary>
  /// Calls "InterfaceEvent" once per listed name, passing "ConfigProfN" as the sender, the
  /// interface name and the given state.
  /// </summary>
  public void InterfaceState (object st) {
    for(int i = 0; i < listStartInterface.Length; i++)
      Msg.Call ("InterfaceEvent", "ConfigProfN" as object, listStartInterface[i] as object, st);
  }

    public void Start()
    {
        GlSingleton gl = GlSingleton.I();// registry !!
        Interface.Add(this.gameObject, "iMenuNewPl");

        //GUI
        //input name
        btn = GameObject.Find("M_NewPl/Border_ButtonCenter");
        mo = (Button_MouseOverEx)btn.AddComponent("Button_MouseOverEx");//!
        mo.scaleObjects.Add(btn);
        btnTxt = GameObject.Find("M_NewPl/Button_Ok");
        mo.scaleObjects.Add(btnTxt);
        ok = (Button_NewPlOk)btn.AddComponent("Button_NewPlOk");
        Interface.Add(btn, "iNewPlOk");
        // Starts false, so the first non-blank name makes Update call OkState(true).
        okState = false;
        //name main
        mainName = GameObject.Find("MenuMain/Text_Player");    //!
        txt = GameObject.Find("MenuNewPl/Text_Player");
        nameMesh = txt.GetComponent("SpriteTextMesh") as SpriteTextMesh;
        // Update and GetName skip their menu work while this lookup is null.
        mm = (MenuManager)GlSingleton.I().Get("MenuManager");
    }

    public IEnumerator GetName()
    {  
        bool read = false;
        GlSingleton gl = GlSingleton.I();// registry !!
        bool foundName = false;
        string name;
        // idxPlayer is read through NormalizeArrayIndex: -1 (no active player, a first run) reads
        // the last slot; slots are scanned as i - 1 for i from 1 to maxPlayers.
        name = PlayerProp.namelist[Boo.Lang.Runtime.RuntimeServices.NormalizeArrayIndex(PlayerProp.namelist, PlayerProp.idxPlayer)].Trim();
        if (name == "")
        {
            for (int i = 1; i <= PlayerProp.maxPlayers; i++)
            {
                name = PlayerProp.namelist[i - 1].Trim();
                if (name != "")
                {
                    foundName = true;
                    break;
                }
            }
            if (!foundName)
            {
                // Waits one second, then polls every 0.01 s until gl.Cont reports the "Texts"
                // entry.
                yield return new WaitForSeconds(1.0f);

                while (!read)
                {             //wait while texts is read
                    read = gl.Cont("Texts");
                    yield return new WaitForSeconds(0.01f);
                }
                ConfigNewPl.playerName = "";
                texts = gl.GetHashtable("Texts");
                // If the texts table is null, defaultName keeps its "Player" value; if the lookup
                // gives null or empty, playerName stays empty.
                if (texts != null) ConfigNewPl.defaultName = (string)(((Hashtable)texts["MenuTexts"])["DefaultPlayerName"]);
                if (ConfigNewPl.defaultName != null && ConfigNewPl.defaultName != "") ConfigNewPl.playerName = ConfigNewPl.defaultName;
                // The window coroutine runs on MenuManager, so it does not depend on this
                // component staying active.
                if (mm) mm.StartCoroutine(mm.ShowWindow("MenuNewPl"));
            }
        }
    }

    /// <summary>
    /// Name entry while the dialog is in front: typed characters are added up to maxNameLength,
    /// backspace deletes, the name is shown with a blinking cursor, Ok is enabled only for a
    /// non-blank name, and Ok or Return creates the player.
    /// </summary>
    public void Update()
    {
        // Checked before the modal test, so a finished Ok press is handled even after the dialog
        // stops being modal; clearing done first limits NewPlayer to one call per press.
        if (ok && ok.done)
        {
            ok.done = false;
            NewPlayer();
        }
        if (!mm || mm.menuActiveModal != "MenuNewPl") return;
        foreach (char c in Input.inputString)
        {
            if (c == '\b')
            {
                // Backspace on an empty name does nothing.
                if (ConfigNewPl.playerName.Length > 0) ConfigNewPl.playerName = ConfigNewPl.playerName.Substring(0, ConfigNewPl.playerName.Length - 1);
            }
            else if (c == '\n' || c == '\r')
            {
                // Enter or Return reuses the button's own click handler, but only while Ok is
                // enabled.
                if (okState) ok.OnMouseDown();
            }
            else if (ConfigNewPl.playerName.Length < maxNameLength && !char.IsControl(c)) ConfigNewPl.playerName += c;
        }
        // Example: at Time.time 3.2 with nexttime 3.0, the cursor toggles and nexttime becomes
        // 3.7.
        if (Time.time >= nexttime)
        {
            cursor = !cursor;
            nexttime = Time.time + deltatime;
        }
        string shown = ConfigNewPl.playerName + (cursor ? "_" : "");
        // The mesh text is assigned only when the shown string changes.
        if (nameMesh.text != shown) nameMesh.Text = shown;
        // A name made only of spaces trims to "", so Ok stays disabled.
        bool enable = ConfigNewPl.playerName.Trim() != "";
        if (enable != okState) OkState(enable);
        ok.enable = okState;
    }

    /// <summary>
    /// Enabling adds a MeshCollider so the button can be clicked and turns its text white;
    /// disabling destroys the collider and turns it gray. Update calls this only on a change, so
    /// repeated frames never add a second collider.
    /// </summary>
    public void OkState(bool enable)
    {
        if (enable == true)
        {
            btn.AddComponent("MeshCollider");
            btnTxt.renderer.material.SetColor("_Color", Color.white);
            okState = true;
        }
        else
        {
            Object.Destroy(btn.collider);
            btnTxt.renderer.material.SetColor("_Color", Color.gray);
            okState = false;
        }
    }

    public void DisplayPlayer()
    {
        GlSingleton gl = GlSingleton.I();
        string name2 = ConfigNewPl.playerName.Trim();
        gl.SetText(mainName, name2);
        mainName.renderer.enabled = false;
        mainName.renderer.enabled = true;
    }

    public void NewPlayer()
    {
        string name2 = ConfigNewPl.playerName.Trim();
        // The player is always created in slot 0; if CreatePlayer returns false, nothing else
        // changes and the dialog stays open.
        if (PlayerProp.CreatePlayer(name2, 0))
        {
            PlayerProp.ChangeActivePlayer(0, false);
            ConfigNewPl.needupdate = true;// need restart after all registry
            DisplayPlayer();
        }
    }


    public void Main() { }
}
