/*
 * Runs the seven-page help window. Message listeners open it at a requested page or at the page
 * last viewed from the main menu, while arrow keys and two arrow buttons step through the pages.
 * Set hides the old page, shows the new one with a SimpleShower and updates the "n/7" counter. On
 * the bonus page it also plays a staggered grow-in of six bonus icons. nPage is the position in
 * display order, and aPage turns it into an index into goPage.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ConfigHelp : MonoBehaviour
{
  private MenuManager mm;
  public int nPage = 0;
  private GameObject[] goPage = new GameObject[7];
  private string[] sPage = new string[] { "Credits", "Bonuses", "StoryGame", "Spells", "Spotting", "Arcade", "Card" };
  /// <summary>
  /// Display order to goPage index: position 0 shows goPage[2] (StoryGame), and position 3 shows
  /// goPage[1] (Bonuses).
  /// </summary>
  private int[] aPage = new int[] { 2, 5, 3, 1, 6, 4, 0 };
  private GameObject goBonusGroup;
  private GameObject[] goBonuses = new GameObject[6];
  private GameObject goText;
  /// <summary>
  /// Updated only while MenuMain is the active main window, so MenuHelpMain reopens the last page
  /// seen from there.
  /// </summary>
  public int lastHelpPage;

  public string[] listStartInterface = new string[] { "iHelpClose" };

  public void OnEnable()
  {
    Msg.AddListener("MenuHelp", MenuHelp);
    Msg.AddListener("MenuHelpMain", MenuHelpMain);
    Msg.AddListener(gameObject, "InterfaceState", InterfaceState);
  }
  public void OnDisable()
  {
    Msg.RemoveListener("MenuHelp", MenuHelp);
    Msg.RemoveListener("MenuHelpMain", MenuHelpMain);
    Msg.RemoveListener(gameObject, "InterfaceState", InterfaceState);
  }

  /// <summary>
  /// Sends the same state to every interface name in listStartInterface, tagged with the source
  /// "ConfigHelp".
  /// </summary>
  public void InterfaceState(object st)
  {
    for (int i = 0; i < listStartInterface.Length; i++)
      Msg.Call("InterfaceEvent", "ConfigHelp", listStartInterface[i], st);
  }

  public void Start()
  {
    Interface.Add(gameObject, "iMenuHelp");

    int i;
    GameObject o;
    Button_MouseOverEx bme;
    Jumping j;
    Button_HelpChange bhc;

    o = GameObject.Find("M_Help/Border_Close");
    bme = (Button_MouseOverEx)o.AddComponent("Button_MouseOverEx");
    bme.scaleObjects.Add(o);
    bme.scaleObjects.Add(GameObject.Find("M_Help/Button_Close"));
    (o.AddComponent("Button_DoneHelp") as Button_DoneHelp).menuName = "MenuHelp";
    Interface.Add(o, "iHelpClose");

    o = GameObject.Find("M_Help/Border_ArrowPrev");
    bme = (Button_MouseOverEx)o.AddComponent("Button_MouseOverEx");
    bme.scaleObjects.Add(o);
    bhc = (Button_HelpChange)o.AddComponent("Button_HelpChange");
    bhc.val = -1;
    j = (Jumping)o.AddComponent("Jumping");
    j.dir = new Vector3(-1, 0, 0);
    j.positionRatio = 0.01f;

    o = GameObject.Find("M_Help/Border_ArrowNext");
    bme = (Button_MouseOverEx)o.AddComponent("Button_MouseOverEx");
    bme.scaleObjects.Add(o);
    bhc = (Button_HelpChange)o.AddComponent("Button_HelpChange");
    bhc.val = 1;
    j = (Jumping)o.AddComponent("Jumping");
    j.dir = new Vector3(1, 0, 0);
    j.positionRatio = 0.01f;

    for (i = 0; i < 7; i++)
    {
      goPage[i] = GameObject.Find("Text" + (i+1).ToString("D2") + "_" + sPage[i]);
      goPage[i].renderer.enabled = false;
    }

    // Before any Set call, only the page at nPage's display position stays visible.
    goPage[aPage[nPage]].renderer.enabled = true;

    LoadTextures();

    goBonusGroup = GameObject.Find("MenuHelp/Bonuses");

    for (i = 0; i < 6; i++)
      goBonuses[i] = GameObject.Find("Bonus" + (i+1).ToString("D2"));
    goBonusGroup.SetActiveRecursively(false);

    goText = GameObject.Find("MenuHelp/Text_Page");
  }

  public void LoadTextures()
  {
    string sT = null;
    int i;

    // Textures go only to goPage 0, 2, 4 and 6, which are HelpTexture0 to HelpTexture3.
    for (i = 0; i < 4; i++)
    {
      sT = "HelpTexture" + i;
      goPage[i * 2].renderer.sharedMaterial.mainTexture = (Texture)GlSingleton.I().Get(sT);
    }
  }

  public void Update()
  {
    // mm is refreshed every frame here, and MenuHelp and MenuHelpMain use it, so they depend on
    // Update having run at least once.
    mm = (MenuManager)GlSingleton.I().Get("MenuManager");
    // Arrow keys work only while the help window is the active modal.
    if (mm.CheckActiveModal("MenuHelp"))
    {
      if (Input.GetKeyDown(KeyCode.RightArrow)) Change(1);
      if (Input.GetKeyDown(KeyCode.LeftArrow)) Change(-1);
    }
  }

  public void MenuHelp(object n)
  {
    mm.StartCoroutine(mm.ShowWindow("MenuHelp"));
    StartCoroutine(Set((int)n));
  }

  public void MenuHelpMain()
  {
    mm.StartCoroutine(mm.ShowWindow("MenuHelp"));
    StartCoroutine(Set(lastHelpPage));
  }

  public void Change(int n)
  {
    StartCoroutine(Set(nPage + n));
  }

  public IEnumerator Set(int n)
  {
    int i, nPageOld;
    SimpleShower ss;
    SimpleSizer ssz;
    MenuManager manager;

    nPageOld = aPage[nPage];

    // Out-of-range pages wrap around. From position 0, Change(-1) gives n = -1, then 6, which
    // shows goPage[0] (Credits) with the counter "7/7".
    if (n < 0) n = 6;
    if (n > 6) n = 0;

    // Removes the old page's shower before hiding it.
    ss = (SimpleShower)goPage[nPageOld].GetComponent("SimpleShower");
    if (ss) Destroy(ss);

    goPage[nPageOld].renderer.enabled = false;

    nPage = n;

    GlSingleton.I().SetText(goText, (n + 1) + "/7");

    nPageOld = aPage[nPage];

    goPage[nPageOld].AddComponent("SimpleShower");

    // Position 3 is the Bonuses page, because aPage[3] = 1.
    if (nPage == 3)
    {
      for (i = 0; i < 6; i++)
        goBonuses[i].transform.localScale = new Vector3(0, 0, 0);
      goBonusGroup.SetActiveRecursively(true);

      for (i = 0; i < 6; i++)
      {
        ssz = (SimpleSizer)goBonuses[i].GetComponent("SimpleSizer");
        if (ssz) Destroy(ssz);

        // Destroy takes effect at the end of the frame, so waiting one frame lets the old sizer go
        // before a new one is added. This also staggers the six icons, one per frame.
        yield return null;

        goBonuses[i].AddComponent("SimpleSizer");
      }
    }
    else
      goBonusGroup.SetActiveRecursively(false);

    manager = (MenuManager)GlSingleton.I().Get("MenuManager");
    if (manager.CheckActiveMain("MenuMain")) lastHelpPage = nPage;

    yield break;
  }
  public void Main() { }
}
