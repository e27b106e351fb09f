/*
 * Keeps every child object whose name starts with "Background_" in a table keyed by name, and
 * shows one of them at a time by moving it to the local origin and turning its particle emitters
 * on. Hidden backgrounds sit at local x 50 with their emitters off. Messages registered in
 * OnEnable drive showing and hiding backgrounds and a relax overlay. The overlay is a prefab
 * parented to the active background, and its four snow emitters share one set of four material
 * copies that are retextured for each background. activeBG is the shared state: an empty string
 * means nothing is shown, and most overlay steps then return early.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class BackgroundManager : MonoBehaviour
{
    /// <summary>
    /// Maps each background's object name to its GameObject and is filled once in Start.
    /// </summary>
    public Hashtable bgList;
    public string activeBG;
    public bool relaxEnabled;
    private GameObject goDone;
    /// <summary>
    /// Holds four texture names per background number, read by SetParticles from index number times
    /// 4; the 52 entries cover numbers 0 to 12.
    /// </summary>
    private string[] relaxParticles;
    private Material[] relaxMaterials;

    public BackgroundManager()
    {
        bgList = new Hashtable();
        activeBG = string.Empty;
        relaxEnabled = false;
        relaxParticles = new string[]
            {
                "Particle_030", "Particle_031", "Particle_032", "Particle_033", "Particle_001", "Particle_002",
                "Particle_003", "Particle_004", "Particle_002", "Particle_009", "Particle_010", "Particle_011", "Particle_012",
                "Particle_013", "Particle_014", "Particle_015", "Particle_017", "Particle_018", "Particle_019", "Particle_020",
                "Particle_021", "Particle_022", "Particle_023", "Particle_024", "Particle_003", "Particle_025", "Particle_026",
                "Particle_027", "Particle_003", "Particle_025", "Particle_026", "Particle_028", "Particle_003", "Particle_017",
                "Particle_025", "Particle_029", "Particle_016", "Particle_017", "Particle_018", "Particle_024", "Particle_021",
                "Particle_022", "Particle_023", "Particle_024", "Particle_001", "Particle_002", "Particle_004", "Particle_005",
                "Particle_001", "Particle_002", "Particle_004", "Particle_005"
            };
        relaxMaterials = new Material[4];
    }

    /// <summary>
    /// Each listener added here is removed in OnDisable under the same message name and method.
    /// </summary>
    public void OnEnable()
    {
        Msg.AddListener("ShowBG", new MsgDelegate1(ShowBG));
        Msg.AddListener("ShowRelax", new MsgDelegate(ShowRelax));
        Msg.AddListener("HideRelax", new MsgDelegate(HideRelax));
        Msg.AddListener("ForcedHide", new MsgDelegate(ForcedHide));
        Msg.AddListener("HideBG", new MsgDelegate(HideBG));
        Msg.AddListener("DisableRelax", new MsgDelegate(DisableRelax));
        Msg.AddListener("EnableRelax", new MsgDelegate(EnableRelax));
    }

    public void OnDisable()
    {
        Msg.RemoveListener("ShowBG", new MsgDelegate1(ShowBG));
        Msg.RemoveListener("ShowRelax", new MsgDelegate(ShowRelax));
        Msg.RemoveListener("HideRelax", new MsgDelegate(HideRelax));
        Msg.RemoveListener("ForcedHide", new MsgDelegate(ForcedHide));
        Msg.RemoveListener("HideBG", new MsgDelegate(HideBG));
        Msg.RemoveListener("DisableRelax", new MsgDelegate(DisableRelax));
        Msg.RemoveListener("EnableRelax", new MsgDelegate(EnableRelax));
    }

    public void Start()
    {
        {
            Transform tr = null;
            // The search also includes this object itself. Names must be unique, because
            // Hashtable.Add throws on a duplicate key.
            foreach (Component component in gameObject.GetComponentsInChildren(typeof (Transform)))
            {
                tr = (Transform) component;
                if (tr.gameObject.name.StartsWith("Background_"))
                {
                    bgList.Add(tr.gameObject.name, tr.gameObject);
                    StopEmit((tr.gameObject));
                }

                if (tr.gameObject.name == "Background_14_Stump")
                {
                    tr.gameObject.AddComponent<ConfigStump>();
                }
            }
        }
        // Four copies of the same material are made, so SetParticles can change their textures
        // without touching the loaded asset.
        int i = 0;
        for (
            ; i < 4; i++)
            relaxMaterials[i] = ((Material) Instantiate(Resources.Load("Effect/Materials/relax_snow_mat")));
    }

    /// <summary>
    /// Turns emission off and also clears particles that are already alive, so a hidden background
    /// leaves nothing visible.
    /// </summary>
    public void StopEmit(GameObject go)
    {
        {
            ParticleEmitter em = null;
            foreach (Component emission in go.GetComponentsInChildren(typeof (ParticleEmitter)))
            {
                em = (ParticleEmitter) emission;
                em.emit = false;
                em.ClearParticles();
            }
        }
    }

    /// <summary>
    /// Only resumes emission, since StopEmit already cleared the old particles when the background
    /// was hidden.
    /// </summary>
    public void StartEmit(GameObject go)
    {
        {
            ParticleEmitter em = null;
            foreach (Component emission in go.GetComponentsInChildren(typeof (ParticleEmitter)))
            {
                em = (ParticleEmitter) emission;
                em.emit = true;
            }
        }
    }

    public void ShowRelax()
    {
        StartCoroutine(DoShowRelax());
    }

    /// <summary>
    /// Builds the relax overlay over the active background and does nothing when no background is
    /// shown.
    /// </summary>
    public IEnumerator DoShowRelax()
    {
        if (activeBG == string.Empty)
        {
            yield break;
        }

        relaxEnabled = true;
        Msg.Call("TimeStop");
        GameObject bg = (GameObject) (bgList[activeBG]);
        goDone = (GameObject) Instantiate(Resources.Load("Element/M_ClickContinue_prefab"));
        goDone.transform.position = bg.transform.position;
        goDone.transform.parent = bg.transform;
        // The overlay starts at the background's position and then moves 9 units lower on z, so a
        // background at z 0 gives the overlay z -9.
        float z = goDone.transform.position.z - 9;
        Vector3 pos = goDone.transform.position;
        pos.z = z;
        goDone.transform.position = pos;
        // These two backgrounds switch all four snow emitters off; every other background gets
        // textures chosen from its number by SetParticles.
        if (activeBG == "Background_14_Stump" || activeBG == "Background_ArcadeM")
        {
            (goDone.transform.Find("Relax_snow1")).gameObject.active = false;
            (goDone.transform.Find("Relax_snow2")).gameObject.active = false;
            (goDone.transform.Find("Relax_snow3")).gameObject.active = false;
            (goDone.transform.Find("Relax_snow4")).gameObject.active = false;
        }
        else
        {
            SetParticles(goDone);
        }

        int levelNumber = GlSingleton.I().GetInt("LevelNumber");
        string gameType = GlSingleton.I().GetString("GameType");
        // The headline is hidden only when the Survey setting is on, the game type is Story and
        // the level is 31.
        if (GlSingleton.I().GetSettingsBoolean("Survey") && levelNumber == 31 && gameType == "Story")
        {
            (goDone.transform.Find("Text_Headline")).gameObject.active = false;
        }

        StartCoroutine(EnableClickPlane(goDone));
        // Clears the flag that button handlers such as Button_CloseStump set, so buttons respond
        // again while the overlay is up.
        GlSingleton.I().Set("ButtonsBusy", (bool) (false));
        int currentGamePlay = GlSingleton.I().GetInt("CurrentGamePlay");
        if (currentGamePlay != 0)
        {
            yield return new WaitForSeconds(2f);
        }

        // relaxEnabled is read after the optional two-second wait, and a HideRelax in between sets
        // it false, so music starts only if the overlay is still wanted.
        if (relaxEnabled)
        {
            BackgroundMusicPlayer musicPlayer = (BackgroundMusicPlayer) (GlSingleton.I().Get("BackgroundMusicPlayer"));
            musicPlayer.StartCoroutine(musicPlayer.PlayMusic());
        }
    }

    /// <summary>
    /// Fades the overlay in over one second and only then adds Button_DoneGamePlay to its
    /// ClickPlane, so clicks made during the fade have no handler.
    /// </summary>
    public IEnumerator EnableClickPlane(GameObject godn)
    {
        Hashtable fadeIn = new Hashtable();
        fadeIn.Add("time", 1);
        fadeIn.Add("alpha", 1);
        iTween.fadeTo(godn, fadeIn);
        yield return new WaitForSeconds(1f);
        ((godn.transform.Find("ClickPlane")).gameObject).AddComponent(typeof (Button_DoneGamePlay));
    }

    public void SetParticles(GameObject go)
    {
        // Characters 11 and 12 are the two that follow the 11-character "Background_" prefix.
        // Digits 03 give bgnum 3 and ms 12, so entries 12 to 15 are used. Substring throws on
        // names shorter than 13 characters, and Convert.ToInt32 throws when those two characters
        // are not a number.
        string nm = activeBG.Substring(11, 2);
        int bgnum = Convert.ToInt32(nm);
        int ms = bgnum*4;
        SnowParticlesEmiter snow = null;
        int i = 0;
        for (
            ; i < 4; i++)
            relaxMaterials[i].mainTexture =
                ((Texture) Resources.Load("Effect/Textures/" + relaxParticles[ms + i]));
        i = 0;
        for (
            ; i < 4; i++)
        {
            // Each of the four emitters is given the same four-material array.
            snow =
                ((SnowParticlesEmiter)
                    (go.transform.Find("Relax_snow" + (i + 1)).gameObject).GetComponent(typeof (SnowParticlesEmiter)));
            snow.materials = relaxMaterials;
        }
    }

    public void HideRelax()
    {
        StartCoroutine(DoHideRelax());
    }

    public IEnumerator DoHideRelax()
    {
        // Cleared first so that a DoShowRelax still in its wait will not start the music.
        relaxEnabled = false;
        if (goDone)
        {
            Hashtable fadeOut = new Hashtable();
            fadeOut.Add("time", 0.5f);
            fadeOut.Add("alpha", 0);
            iTween.fadeTo(goDone, fadeOut);
            // The wait is slightly longer than the 0.5 second fade, so the fade finishes before
            // the overlay is destroyed.
            yield return new WaitForSeconds(0.6f);
            // Checked again because the overlay may have been destroyed during the wait, and Unity
            // treats a destroyed object as false.
            if (goDone)
            {
                iTween.stop(goDone);
                Destroy(goDone);
            }
        }
    }

    public void ForcedHide()
    {
        // Sends the message through Msg rather than calling HideRelax directly, so every HideRelax
        // listener runs, not only this manager.
        Msg.Call("HideRelax");
    }

    public void DisableRelax()
    {
        DoDisableRelax();
    }

    /// <summary>
    /// Removing the ClickPlane's MeshCollider stops it from receiving mouse clicks, and
    /// DoEnableRelax adds one back. Both do nothing when no overlay exists.
    /// </summary>
    public void DoDisableRelax()
    {
        MeshCollider mc = null;
        if ((!goDone))
        {
            return;
        }

        mc =
            ((MeshCollider)
                ((goDone.transform.Find("ClickPlane")).gameObject).GetComponent(typeof (MeshCollider)));
        if (mc)
        {
            Destroy(mc);
        }
    }

    public void EnableRelax()
    {
        DoEnableRelax();
    }

    public void DoEnableRelax()
    {
        MeshCollider mc = null;
        if ((!goDone))
        {
            return;
        }

        mc =
            ((MeshCollider)
                ((goDone.transform.Find("ClickPlane")).gameObject).GetComponent(typeof (MeshCollider)));
        // A collider is added only when none is present, so repeated EnableRelax messages do not
        // stack colliders.
        if ((!mc))
        {
            ((goDone.transform.Find("ClickPlane")).gameObject).AddComponent(typeof (MeshCollider));
        }
    }

    /// <summary>
    /// The message payload must be a string, or the cast throws.
    /// </summary>
    public void ShowBG(object bgname)
    {
        DoShowBG((string) (bgname));
    }

    public void DoShowBG(string bgname)
    {
        // Nothing changes when the requested background is already shown or the name is null.
        // HideBG runs before the lookup, so an unknown name leaves no background shown.
        if ((bgname != activeBG) && (bgname != null))
        {
            HideBG();
            if (bgList.Contains(bgname))
            {
                GameObject go = (GameObject) (bgList[bgname]);
                go.transform.localPosition = Vector3.zero;
                StartEmit(go);
                activeBG = bgname;
                if (Stat.isLog)
                {
                    Debug.Log("ShowBG " + bgname);
                }
            }
            else
            {
                if (Stat.isLog)
                {
                    Debug.Log("Background <" + bgname + "> not found for showing");
                }
            }
        }

        // This check also runs when the name equals the active background, so each ShowBG for the
        // stump sends ShowPersons again unless the menu's main state is StateOutro2.
        if (bgname == "Background_14_Stump")
        {
            if ((!((GlSingleton.I().Get("MenuManager") as MenuManager).CheckActiveMain("StateOutro2"))))
            {
                Msg.Call("ShowPersons");
            }
        }
    }

    public void ShowFadeBG(object bgname)
    {
        StartCoroutine(DoShowFadeBG((string) (bgname)));
    }

    /// <summary>
    /// Cross-fades: the new background is placed at z -29 and faded in, and activeBG switches at
    /// once. After one second the previous background, if there was one, is parked at x 50 with its
    /// emitters stopped, and the new one moves to the origin.
    /// </summary>
    public IEnumerator DoShowFadeBG(string bgname)
    {
        if (bgname != activeBG)
        {
            if (bgList.Contains(bgname))
            {
                string previousBG = activeBG;
                GameObject go = (GameObject) (bgList[bgname]);
                go.transform.localPosition = new Vector3(0f, 0f, -29f);
                (GlSingleton.I().Get("FaderShower") as FaderShower).StartCoroutine(
                    (GlSingleton.I().Get("FaderShower") as FaderShower).Show(go, 1f, 1f));
                StartEmit(go);
                activeBG = bgname;
                yield return new WaitForSeconds(1f);
                if (previousBG != string.Empty)
                {
                    GameObject previous = (GameObject) (bgList[previousBG]);
                    previous.transform.localPosition = new Vector3(50f, 0f, 0f);
                    StopEmit(previous);
                }
                go.transform.localPosition = Vector3.zero;
            }
            else
            {
                if (Stat.isLog)
                {
                    Debug.Log("Background <" + bgname + "> not found for showing");
                }
            }
        }
    }

    public GameObject GetBG(string bgname)
    {
        // Returns null for a null or unknown name, and logs only the unknown case.
        GameObject go = default;
        if (bgname != null)
        {
            if (bgList.Contains(bgname))
            {
                go = ((GameObject) (bgList[bgname]));
            }
            else
            {
                if (Stat.isLog)
                {
                    Debug.Log("Background <" + bgname + "> not found for getting");
                }
            }
        }

        return go;
    }

    public void HideBG()
    {
        DoHideBG();
    }

    /// <summary>
    /// Parks the active background at x 50, stops its emitters and clears activeBG; it returns at
    /// once when nothing is shown.
    /// </summary>
    public void DoHideBG()
    {
        if (activeBG == string.Empty)
        {
            return;
        }

        if (Stat.isLog)
        {
            Debug.Log("HideBG " + activeBG);
        }

        GameObject go = ((GameObject) (bgList[activeBG]));
        go.transform.localPosition = ((Vector3) (new Vector3((float) (50), (float) (0), (float) (0))));
        StopEmit(go);
        activeBG = string.Empty;
    }

    public string GetActive()
    {
        return activeBG;
    }

    public GameObject GetActiveBG()
    {
        // The Hashtable indexer returns null for a missing key, so this returns null while nothing
        // is shown.
        return ((GameObject) (bgList[activeBG]));
    }

    public string[] GetList()
    {
        // The key order follows the Hashtable and is not sorted.
        var count = bgList.Count;
        string[] L = new string[count];
        bgList.Keys.CopyTo(L, 0);
        return L;
    }

    public void Main()
    {
    }
}
