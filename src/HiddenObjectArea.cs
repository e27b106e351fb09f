/*
 * Runs a two-card hidden-object round: Init loads a card prefab for the chosen person under a
 * shared anchor, FillStruct indexes its named children, and FinalMove animates the halves into
 * view while restoring which objects are shown from lhash and rhash. Each hidden object's state is
 * its GameObject's active flag, which CheckDone, ShowHint and GetForSave read. When the round
 * ends, StartMove merges the halves, plays the coffer or artifact sequence and raises HOEndStage,
 * which the listener registered in OnEnable routes to DoHOEndStage. CofferOpen and CofferClose
 * share bOpen, cofop and the global ButtonsBusy flag, and Active and Done show or hide the whole
 * area.
 */
using System;
using System.Collections;

using UnityEngine;

using Boo.Lang.Runtime;


[Serializable]
public class HiddenObjectArea : MonoBehaviour
{
    /// <summary>
    /// Resolved during field initialisation, before Start runs; every card prefab is parented here,
    /// and Active moves it to x=5 when shown or x=25 when hidden.
    /// </summary>
    private GameObject anch = GlSingleton.I().GetGO("HiddenObjectAnchor");
    private GameObject ho;
    private GameObject all_left;
    private GameObject all_right;
    private GameObject card_left;
    private GameObject card_right;
    private GameObject card_left2;
    private GameObject card_right2;
    private GameObject pers_left;
    private GameObject pers_right;
    private GameObject objects_left;
    private GameObject objects_right;
    private GameObject artifact;
    private Component[] hobjects;
    public Component[] holeft;
    public Component[] horight;
    /// <summary>
    /// Saved active flags keyed by object name, filled by UpdateFromLoad and read by FinalMove when
    /// it reveals the objects; rhash does the same for the right side.
    /// </summary>
    private Hashtable lhash = new Hashtable();
    private Hashtable rhash = new Hashtable();
    /// <summary>
    /// Index from 0 to 11 that picks both the card prefab number and the month in Init; a value
    /// outside that range makes strMonth[person] throw.
    /// </summary>
    public int person = 0;                           
    public int nCrystal = 0;
    /// <summary>
    /// Six crystal indicators that FillStruct finds as Border_CBK01 to Border_CBK06; nCrystal says
    /// how many are lit.
    /// </summary>
    public GameObject[] goCrystal = new GameObject[6];
    private GameObject goConsole; 
    private GameObject goClick; 
    private GameObject goMenu; 
    private GameObject goHelp; 
    private GameObject goHint; 
    private GameObject goHintBorder; 
    private GameObject goCoffer;
    /// <summary>
    /// Read from a save's HasCoffer and written back by GetForSave; it decides whether the coffer
    /// is active after a load.
    /// </summary>
    private bool bCoffer = false;
    private GameObject goGoffUp;
    private GameObject goGoffDown;
    private GameObject goGoffClose;
    private GameObject goGoffKey;
    /// <summary>
    /// Set at the start of CofferOpen so a second click during the opening does nothing; cleared
    /// only at the end of CofferClose.
    /// </summary>
    private bool bOpen = false;                           
    /// <summary>
    /// Coffer artifacts Artifact02 to Artifact12, index i holding Artifact(i+2).
    /// </summary>
    private GameObject[] goArt = new GameObject[11];
    private GameObject goCoin;
    public ConsoleCoin coinManager;
    private GameObject goDone;
    private GameObject bDone;
    private Button_DoneResult bDoneRes;
    private GameObject textScore;
    private GameObject goLevelNum;
    /// <summary>
    /// Seconds StartMove waits before sending HOEndStage.
    /// </summary>
    private float waitBeforeHOEndStage = 1; 
    public string[] strMonth = {	"January",
                            "February",
                            "March",
                            "April",
                            "May",
                            "June",
                            "July",
                            "August",
                            "September",
                            "October",
                            "November",
                            "December"
    };                        
    /// <summary>
    /// Level number to tip id: when Active shows the area at one of these levels it waits five
    /// seconds and sends ShowTips with the mapped id, so level 23 sends 24. Keys are boxed ints, so
    /// a lookup matches only when given an int.
    /// </summary>
    private Hashtable tipsmsg = new Hashtable {
  	{11,	15},
	{23,	24},
   	{37,	33},
	{53,	43},
	{69,	53},
	{85,	63},
	{101,	72},
	{117,	81},
	{133,	90},
	{149,	99},
	{165,	108},
	{181,	117}
    };
    /// <summary>
    /// Becomes 1 only after CofferOpen's animation has stopped; CofferClose acts only then, so a
    /// close requested mid-opening is ignored.
    /// </summary>
    public int cofop = 0;
    /// <summary>
    /// Static, so the shown or hidden state is shared by every instance.
    /// </summary>
    public static bool actived = false;

    /// <summary>
    /// Looks up the console's parts by scene path and wires the coffer: both lids open it and scale
    /// it on mouse-over, the close button closes it, and goArt is filled from Artifact02 to
    /// Artifact12. For the hint and the coin, any SwingMD or ChargeDevice already attached is
    /// destructed before a fresh one is added, and the coin's charge visual is started for the
    /// Story game type.
    /// </summary>
    public void Start()
    {
        goConsole = GameObject.Find("M_Cons_HO"); 		
        textScore = GameObject.Find("M_Cons_HO/TextScore");
        goClick = GameObject.Find("M_Cons_HO/M_ClickPlane/Back"); 
        goMenu = GameObject.Find("M_Cons_HO/Button_Menu");
        MenuElement.SetButton(goMenu, "Button_Abort");

        goHelp = GameObject.Find("M_Cons_HO/Button_Quest"); 
        MenuElement.SetButton(goHelp, "Button_Help");
        GameObject goCoinText = GameObject.Find("M_Cons_HO/Text_Coins"); 
        goLevelNum = GlSingleton.I().CreateLevelNum(goConsole, goCoinText);
        goHint = GameObject.Find("M_Cons_HO/Button_Hint"); 
        MenuElement.SetButton(goHint, "Button_Hint");
        goHintBorder = GameObject.Find("M_Cons_HO/Border_Hint"); 
        // The hint border gets a collider so Unity mouse events can reach it.
        goHintBorder.AddComponent(typeof(MeshCollider));
        goCoffer = GameObject.Find("M_Cons_HO/Coffer");
        goGoffUp = GameObject.Find("Coffer/Up");
        goGoffUp.AddComponent("Button_CoffHO_Open");
        Button_MouseOverEx bmo1 = (Button_MouseOverEx)goGoffUp.AddComponent("Button_MouseOverEx");
        bmo1.scaleObjects.Add(goCoffer);   
        goGoffUp.AddComponent("Button_CoffEff");
        goGoffDown = GameObject.Find("Coffer/Down");
        goGoffDown.AddComponent("Button_CoffHO_Open");
        Button_MouseOverEx bmo2 = (Button_MouseOverEx)goGoffDown.AddComponent("Button_MouseOverEx");
        bmo2.scaleObjects.Add(goCoffer);   
        goGoffDown.AddComponent("Button_CoffEff");
        goGoffClose = GameObject.Find("Coffer/Button_Close");
        goGoffClose.AddComponent("Button_CoffHO_Close");
        Button_MouseOverEx bmo3 = (Button_MouseOverEx)goGoffClose.AddComponent("Button_MouseOverEx");
        bmo3.scaleObjects.Add(goGoffClose);  
        goGoffKey = GameObject.Find("Coffer/Key1");
        // i from 0 to 10 maps to a two-digit i+2, so i=0 gives Artifact02 and i=10 gives
        // Artifact12.
        for (int i=0; i<=10; i++)
        {
            goArt[i] = GameObject.Find("Coffer/Artifact"+(i+2).ToString("D2"));
        }
        goCoin = GameObject.Find("M_Cons_HO/Coin"); 
        goCoin.AddComponent(typeof(Button_CoinMouseOver)); 
        coinManager = (ConsoleCoin)goCoin.AddComponent(typeof(ConsoleCoin)); 
        SwingMD swh =(SwingMD)goHint.GetComponent("SwingMD");
        if (swh) swh.StartCoroutine_Auto(swh.Destruct());                                      	
        swh = (SwingMD)goHint.AddComponent("SwingMD");
        swh.energyID = ChargeDevice.GetCoinEnergyID("Story");
        ChargeDevice cdc = (ChargeDevice) goCoin.GetComponent("ChargeDevice");
        if (cdc) cdc.Destruct();  
        cdc = (ChargeDevice)goCoin.AddComponent("ChargeDevice");
        cdc.StartCoroutine_Auto(cdc.SetCoinVisualCharge("Story"));
    }

    /// <summary>
    /// Paired with OnDisable so the handlers are attached only while the component is enabled.
    /// </summary>
    public void OnEnable()
    {
        Msg.AddListener("AddScore", new MsgDelegate1(AddScore));
        Msg.AddListener("HOEndStage", new MsgDelegate(HOEndStage));
    }

    public void OnDisable()
    {
        Msg.RemoveListener("AddScore", new MsgDelegate1(AddScore));
        Msg.RemoveListener("HOEndStage", new MsgDelegate(HOEndStage));
    }

    /// <summary>
    /// The argument is ignored: the label shows the stored total for the current game type, read
    /// under the key TotalScoreStory when GameType is Story.
    /// </summary>
    public void AddScore(System.Object val)
    {
        int tscore = GlSingleton.I().GetInt("TotalScore" + GlSingleton.I().GetString("GameType"));                     
        GlSingleton.I().SetText(textScore, Convert.ToString(tscore));                     
    }

    /// <summary>
    /// Sends cnt/10 AddScore messages, one every 0.1 s; integer division drops the remainder, so
    /// cnt=95 sends 9 messages over 0.9 s and any cnt below 10 sends none.
    /// </summary>
    public IEnumerator ScoreCounter(int cnt)
    {
        int parts = cnt/10; 
        for (int i=0; i<parts; i++)
        {
            yield return new WaitForSeconds(0.1f);
            Msg.Call("AddScore", 10);
        }
    }

    /// <summary>
    /// Shows the card area at anchor x=5 or parks it at x=25, then (de)activates the anchor and all
    /// its children, including the current card. If the coin is active its ChargeDevice is rebuilt
    /// and started once a game type is known. On activation at a level listed in tipsmsg it waits
    /// five seconds before sending ShowTips, and only after that wait does the coffer become
    /// clickable.
    /// </summary>
    public IEnumerator Active(bool enable)
    {
        actived = enable;
        if (actived) 
        {
            if (GlSingleton.I().Cont("LevelNumber")) 
            {
                string sName = Convert.ToString(GlSingleton.I().GetInt("LevelNumber"));
                GlSingleton.I().SetText(goLevelNum, sName);
            }
            int nPos = 5;
            Vector3 temp = anch.transform.localPosition; 
            temp.x = nPos; 
            anch.transform.localPosition = temp; 
        }
        else 
        {
            int nPos = 25;
            Vector3 temp = anch.transform.localPosition; 
            temp.x = nPos; 
            anch.transform.localPosition = temp; 
        }
        anch.SetActiveRecursively(actived);
        if (goCoin.active) 
        {
            ChargeDevice cdc = (ChargeDevice) goCoin.GetComponent("ChargeDevice");
            if (cdc) cdc.Destruct();  
            cdc = (ChargeDevice)goCoin.AddComponent("ChargeDevice");
            // Polls every 10 ms while GameType is both absent and empty; the loop ends as soon as
            // either is no longer true.
            while (!GlSingleton.I().Cont("GameType") && GlSingleton.I().GetString("GameType")==string.Empty)
            {
                yield return new WaitForSeconds(0.01f);
            }
            cdc.StartCoroutine_Auto(cdc.SetCoinVisualCharge(GlSingleton.I().GetString("GameType")));
        }
        if (actived)
        {
            int CurrentStage = GlSingleton.I().GetInt("LevelNumber");
            if (tipsmsg.Contains(CurrentStage))
            {
                yield return new WaitForSeconds(5);
                Msg.Call("ShowTips", tipsmsg[CurrentStage]);
            }
        }
        CofferClickable(true);
        yield break;
    }

    /// <summary>
    /// Replaces the current card with the prefab for pers: pers=2 loads
    /// HiddenObject/Card_03_March_prefab at the anchor's pose. After FillStruct indexes it the
    /// coffer is made unclickable and FinalMove starts; FinalMove reads lhash and rhash only after
    /// 3.5 s of waits, which leaves time for UpdateFromLoad to fill them after it calls Init.
    /// </summary>
    public void Init(int pers)
    {
        person = pers;                     
        if (ho) UnityEngine.Object.Destroy(ho);
        String sName = "HiddenObject/Card_"+(person+1).ToString("D2")+"_";
        sName += strMonth[person];
        sName += "_prefab";
        ho = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(sName), anch.transform.position, anch.transform.rotation); 
        if (ho) 
        {                    
            ho.transform.parent = anch.transform;  
            FillStruct();
            CofferClickable(false);
            StartCoroutine_Auto(FinalMove());
        }
        else {
            if (Stat.isLog) Debug.Log("Hidden Object "+sName+" not found!");                       
        }
    }

    /// <summary>
    /// Plays the full opening once, guarded by bOpen, and holds ButtonsBusy until CofferClose
    /// clears it. The lower lid's mouse-over scaling is removed while open, and cofop becomes 1
    /// only after the clip stops, polled every 0.3 s.
    /// </summary>
    public IEnumerator CofferOpen()
    {
        if (!bOpen)
        {
            bOpen = true;
            GlSingleton.I().Set("ButtonsBusy", true);
            (GlSingleton.I().Get("BackgroundManager") as BackgroundManager).DoDisableRelax();
            (GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(this.gameObject, "CofferOpenSound");
            Button_MouseOverEx bm = (Button_MouseOverEx)goGoffDown.GetComponent("Button_MouseOverEx");
            if (bm) UnityEngine.Object.Destroy(bm);
            goConsole.animation.Play("open_full");
            while (goConsole.animation.isPlaying) 
            {
                yield return new WaitForSeconds(0.30f);
            }
            cofop = 1;
        }
        yield break;
    }

    /// <summary>
    /// Reverses CofferOpen: plays close_full, waits for that clip to stop, restores the lower lid's
    /// mouse-over scaling if it is absent, re-enables relax, and frees ButtonsBusy and bOpen. It
    /// acts only when cofop is 1, and cofop is cleared first so a repeated call during the close
    /// returns at once.
    /// </summary>
    public IEnumerator CofferClose()
    {
        if (cofop == 1)
        {
            cofop = 0;
            Button_MouseOverEx bm;
            (GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(this.gameObject, "CofferCloseSound");
            goConsole.animation.Play("close_full");
            while (goConsole.animation.IsPlaying("close_full")) 
            {
                yield return new WaitForSeconds(0.30f);
            }
            bm = (Button_MouseOverEx)goGoffDown.GetComponent("Button_MouseOverEx");
            if (!bm) 
            {
                bm = (Button_MouseOverEx)goGoffDown.AddComponent("Button_MouseOverEx");
                bm.scaleObjects.Add(goCoffer);   
            }
            (GlSingleton.I().Get("BackgroundManager") as BackgroundManager).DoEnableRelax();
            GlSingleton.I().Set("ButtonsBusy", false);
            bOpen = false;
        }
        yield break;
    }

    /// <summary>
    /// Swaps the lids and the key between transparent and opaque diffuse shaders; going opaque
    /// waits one frame and then tweens the coffer's alpha back to 1 over 0.1 s.
    /// </summary>
    public IEnumerator CofferTransp(bool enable)
    {
        if (enable) 
        {
            goGoffUp.renderer.material.shader = Shader.Find("Transparent/Diffuse");
            goGoffDown.renderer.material.shader = Shader.Find("Transparent/Diffuse");
            goGoffKey.renderer.material.shader = Shader.Find("Transparent/Diffuse");
        }
        else {
            goGoffUp.renderer.material.shader = Shader.Find("Diffuse");
            goGoffDown.renderer.material.shader = Shader.Find("Diffuse");
            goGoffKey.renderer.material.shader = Shader.Find("Diffuse");	
            yield return new WaitForEndOfFrame();
            iTween.fadeTo(goCoffer, new Hashtable { { "time", 0.1f }, { "alpha", 1 } });
        } 	
        yield break;			
    }		

    /// <summary>
    /// Finds the first i from 2 to 12 where ConfigStory.nEpis[i]-1 equals the current level and
    /// shows Artifact02 up to Artifact i, so a match at i=4 shows Artifact02, 03 and 04. With no
    /// match the loop leaves i at 13 and all eleven artifacts are hidden.
    /// </summary>
    public void CofferArtefact() 
    {                      
        int i;
        for (i=2;i<13;i++)
        {
            if (GlSingleton.I().GetInt("LevelNumber") == ConfigStory.nEpis[i]-1) 
            {
                break;
            }
        }
        if (Stat.isLog) Debug.Log("CofferArtefact: "+i+" LevelNumber: "+GlSingleton.I().GetInt("LevelNumber"));  			
        if (i>1 && i<13) {                      
            for (int j=2;j<=i;j++)
            {
                goCoffer.transform.Find("Artifact"+j.ToString("D2")).renderer.enabled = true;
            }
        }
        else {                                                     
            for (int j=2;j<13;j++)
            {
                goCoffer.transform.Find("Artifact"+j.ToString("D2")).renderer.enabled = false;
            }
        }  
    } 

    /// <summary>
    /// Lid clicks depend on their MeshColliders, so enabling adds one to each lid that lacks it and
    /// disabling destroys any that exist.
    /// </summary>
    public void CofferClickable(bool enable)
    {
        if (enable)
        {
            MeshCollider mc = (MeshCollider)goGoffUp.GetComponent("MeshCollider");
            if (!mc) goGoffUp.AddComponent("MeshCollider");
            mc = (MeshCollider)goGoffDown.GetComponent("MeshCollider");
            if (!mc) goGoffDown.AddComponent("MeshCollider");
        }
        else
        {
            MeshCollider mc = (MeshCollider)goGoffUp.GetComponent("MeshCollider");
            if (mc) UnityEngine.Object.Destroy(mc);
            mc = (MeshCollider)goGoffDown.GetComponent("MeshCollider");
            if (mc) UnityEngine.Object.Destroy(mc);
        }
    }

    /// <summary>
    /// Builds the save record: Person, left and right maps from object name to active flag,
    /// HasCoffer and Crystal. Group roots at index 0 are skipped, a side whose group was not found
    /// in the prefab is left out, and a name repeated within one side makes Hashtable.Add throw.
    /// </summary>
    public Hashtable GetForSave()
    { 
        Hashtable sh = new Hashtable(); 
        Hashtable sleft = new Hashtable(); 
        Hashtable sright = new Hashtable(); 
        sh.Add("Person", person);                                      
        if (objects_left)
        {
            for (int i=1;i<holeft.Length;i++)
            {
                sleft.Add(holeft[i].gameObject.name, holeft[i].gameObject.active);
            }
            sh.Add("left", sleft);
        }
        if (objects_right)
        {
            for (int i=1;i<horight.Length;i++)
            {
                sright.Add(horight[i].gameObject.name, horight[i].gameObject.active);
            }
            sh.Add("right", sright);    
        }
        sh.Add("HasCoffer", bCoffer);                                      
        sh.Add("Crystal", nCrystal);
        return sh;
    }

    /// <summary>
    /// Restores a record made by GetForSave. Only when HasCoffer is present is the card re-created
    /// from Person; the saved flags are then copied into lhash and rhash for FinalMove to apply
    /// when its reveal reaches them. The coffer is left opaque, unclickable and with its console
    /// animation stopped.
    /// </summary>
    public void UpdateFromLoad(Hashtable hash)
    {
        if (hash.Contains("HasCoffer")) Init(RuntimeServices.UnboxInt32(hash["Person"])); 
        lhash.Clear();
        for (int i=1;i<holeft.Length;i++)
        {
            // Keys come from the current prefab's objects, so the saved left map must hold each of
            // these names; the right map below likewise.
            bool bActive = RuntimeServices.UnboxBoolean(((Hashtable)hash["left"])[holeft[i].gameObject.name]);
            lhash.Add(holeft[i].gameObject.name, bActive);               
        }
        rhash.Clear();
        for (int i=1;i<horight.Length;i++)
        {
            bool bActive = RuntimeServices.UnboxBoolean(((Hashtable)hash["right"])[horight[i].gameObject.name]);
            rhash.Add(horight[i].gameObject.name, bActive);              
        }
        if (hash.Contains("HasCoffer")) 
        {
            bCoffer = RuntimeServices.UnboxBoolean(hash["HasCoffer"]);  
            goCoffer.SetActiveRecursively(bCoffer);
        }
        StartCoroutine_Auto(CofferTransp(false));
        CofferClickable(false);
        goConsole.animation.Stop();
        if (hash.Contains("Crystal")) 
        {
            nCrystal = RuntimeServices.UnboxInt32(hash["Crystal"]);
            // Stepped back by one because ShowCrystal adds one before lighting, so a saved 3
            // becomes 2 here and ShowCrystal then lights crystals 0 to 2.
            if (nCrystal>0) nCrystal -= 1;                             
            ShowCrystal();
        }
    }

    /// <summary>
    /// Plays the end-of-round merge once no abort or help dialog and no tips are showing, polling
    /// every 0.1 s. It locks buttons, waits 3 s, removes the invisible click clones and slides both
    /// halves to the midpoint of their x positions: left at 2 and right at -2 give pos 2 and a
    /// target x of 0. The right half is then faded and deactivated, and either the coffer flies in
    /// or the artifact rises and flies to (3.8, -2.75, 1). It ends by sending AddPerson and ending
    /// the stage.
    /// </summary>
    public IEnumerator StartMove()
    {                      
        MenuManager menuManager = (MenuManager)GlSingleton.I().Get("MenuManager");
        while (menuManager.CheckActiveModal("MenuAbort") ||
            menuManager.CheckActiveModal("MenuHelp") ||
            GlSingleton.I().GetBoolean("ShowingTips")) 
        {
            yield return new WaitForSeconds(0.1f);
        }
        Vector3 vPanelPos = Vector3.zero;
        GameObject goRotParticle = null;
        GameObject goParticle = null;
        CofferClickable(false);
        GlSingleton.I().Set("ButtonsBusy", true);
        yield return new WaitForSeconds(3.0f);
        if (card_left2) Destroy(card_left2);
        if (card_right2) Destroy(card_right2);            
        float pos = (all_left.transform.position.x - all_right.transform.position.x)/ 2;
        Vector3 temppos = all_left.transform.position - new Vector3(pos, 0, 0);
        float val;
        val = pers_right.transform.localPosition.y - 0.15f;
        Vector3 vect = pers_right.transform.localPosition;
        vect.y = val;
        pers_right.transform.localPosition = vect;
        val = objects_right.transform.localPosition.y - 0.15f;
        vect = objects_right.transform.localPosition;
        vect.y = val;
        objects_right.transform.localPosition = vect;
        (GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(this.gameObject, "Card_StartUnionSound");
        // The wait after these two tweens ends as soon as either half has finished, not both.
        iTween.moveTo(all_left, new Hashtable { { "time", 1.5f }, { "isLocal", false }, { "position", temppos }, { "transition", "bounce" } });
        iTween.moveTo(all_right, new Hashtable { { "time", 1.5f }, { "isLocal", false }, { "position", temppos }, { "transition", "bounce" } });
        while (iTween.tweenCount(all_left) != 0  && iTween.tweenCount(all_right) != 0) yield return new WaitForSeconds(0.02f);
        goRotParticle = (GameObject) Instantiate(Resources.Load("Effect/MagicAppear5_prefab"));
        (GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(this.gameObject, "BombSound");
        (GlSingleton.I().Get("FaderShower") as FaderShower).StartCoroutine_Auto((GlSingleton.I().Get("FaderShower") as FaderShower).Fade(all_right, 1, 0.5f));
        while (iTween.tweenCount(all_right) != 0) yield return new WaitForSeconds(0.02f);
        all_right.SetActiveRecursively(false);
        iTween.fadeTo(card_left, new Hashtable { { "time", 1 }, { "alpha", 0 }, { "delay", 1 } });
        yield return new WaitForSeconds(1.0f);
        // goParticle first holds the 01_Left object found here and, in the coffer branch, is later
        // reused for the star trail.
        for (int i=1;i<holeft.Length;i++)
        {
            if (holeft[i].gameObject.name == "01_Left") 
            {
                goParticle = holeft[i].gameObject;
            }
        }
        // When the coffer is inactive it is activated and flown in with the fly clip at half
        // speed; otherwise the artifact is delivered into the already visible coffer.
        if (!goCoffer.active) {
            goParticle.active = false;
            goCoffer.SetActiveRecursively(true);
            goConsole.animation["fly"].speed = 0.5f; 
            goConsole.animation.Play("fly");
            (GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(this.gameObject, "ArtifactFlySound");
        }
        else {
            iTween.fadeTo(goParticle, new Hashtable { { "time", 1 }, { "alpha", 0 } });
            // Brings the artifact 2 units nearer in z and shows it at alpha 0 so the one-second
            // fade-in starts from transparent.
            val = artifact.transform.position.z - 2;
            vect = artifact.transform.position;
            vect.z = val;
            artifact.transform.position = vect;
            QuickFade(artifact.gameObject, true); 
            iTween.fadeTo(artifact, new Hashtable { { "time", 1 }, { "alpha", 1 } });
            yield return new WaitForSeconds(1.0f);
            goParticle.active = false;
            goConsole.animation.Play("open");
            (GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(this.gameObject, "CofferOpenSound");
            (GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(this.gameObject, "ArtifactFlySound");
            vPanelPos = artifact.transform.position;
            vPanelPos.z = vPanelPos.z+1;
            goParticle = (GameObject) Instantiate(Resources.Load("Effect/StarWay0_prefab"), vPanelPos, Quaternion.identity); 
            goParticle.transform.parent = artifact.transform;                        
            vPanelPos = new Vector3((float)3.8, (float)-2.75, (float)1);
            iTween.moveTo(artifact, new Hashtable { { "time", 2 }, { "position", vPanelPos } });
            iTween.scaleTo(artifact, new Hashtable { { "time", 2 }, { "scale", new Vector3((float)1, (float)1, (float)1) } });
            yield return new WaitForSeconds(2.0f);

            Destroy(goParticle);                                
            iTween.fadeTo(artifact, new Hashtable { { "time", 1 }, { "alpha", 0 } });
            artifact.AddComponent(typeof(MagicParticles));
            yield return new WaitForSeconds(1.2f);
            goConsole.animation.Play("close");
            (GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(this.gameObject, "CofferCloseSound");
        }
        yield return new WaitForSeconds(1.0f);
        iTween.fadeTo(pers_left, new Hashtable { { "time", 2 }, { "alpha", 0 } });
        (GlSingleton.I().Get("FaderShower") as FaderShower).StartCoroutine_Auto((GlSingleton.I().Get("FaderShower") as FaderShower).Fade(objects_left, 1, 1));
        Msg.Call("AddPerson", person);
        yield return new WaitForSeconds(1.50f);                      
        // At level 11 with ShowTips configured, tip 121 is sent and HOEndStage is not sent from
        // here.
        if (GlSingleton.I().GetInt("LevelNumber") == 11) {
            if (GlSingleton.I().GetConfigBoolean("ShowTips")) {
                Msg.Call("ShowTips", 121);	
            }
            else {
                yield return new WaitForSeconds(waitBeforeHOEndStage);
                Msg.Call("HOEndStage");
            }
        }
        else {
            yield return new WaitForSeconds(waitBeforeHOEndStage);
            Msg.Call("HOEndStage");
        }
        yield break;
    }

    /// <summary>
    /// Sets the material's _Color alpha to 0 and then the renderer's visibility, so a following
    /// iTween.fadeTo toward alpha 1 fades in from fully transparent. Reading renderer.material
    /// gives the object its own material instance in Unity, so the alpha change does not reach
    /// other objects sharing the asset.
    /// </summary>
    public void QuickFade(GameObject go, bool enable)
    {
        Renderer rend = go.renderer;
        Color color = rend.material.GetColor("_Color");
        color.a = 0;
        rend.material.SetColor("_Color", color);
        rend.enabled = enable;
    }

    /// <summary>
    /// Tweens the halves by 180 degrees about Y in opposite directions over t seconds, starting
    /// from their current local angles; a half that has not been found is skipped.
    /// </summary>
    public void RotateY(float t)
    {
        if (all_left) iTween.rotateTo(all_left, new Hashtable { { "time", t }, { "rotation", all_left.transform.localRotation.eulerAngles + new Vector3(0, -180, 0) } });
        if (all_right) iTween.rotateTo(all_right, new Hashtable { { "time", t }, { "rotation", all_right.transform.localRotation.eulerAngles + new Vector3(0, 180, 0) } });
    }

    /// <summary>
    /// Returns true only when every object on both sides, roots excluded, is active; a side with no
    /// objects counts as done.
    /// </summary>
    public bool CheckDone()
    {
        for (int i=1;i<holeft.Length;i++)
        {
            if (!holeft[i].gameObject.active) return false;
        }
        for (int i=1;i<horight.Length;i++)
        {
            if (!horight[i].gameObject.active) return false;
        }
        return true;
    }

    /// <summary>
    /// Reveals a freshly loaded card: it turns the card and both halves by 180 degrees, moves the
    /// right half -0.05 and the card +5 along local z, then after 1 s flips the halves with RotateY
    /// over 1.5 s. People and object groups are faded in from alpha 0 behind a particle burst, each
    /// object's active flag taken from lhash or rhash. Last, invisible clickable clones of both
    /// cards are made and the burst is removed.
    /// </summary>
    public IEnumerator FinalMove()
    {
        ho.transform.Rotate(Vector3.up, 180);
        all_left.transform.Rotate(Vector3.forward, 180);
        all_right.transform.Rotate(Vector3.forward, 180);
        float val = all_right.transform.localPosition.z - 0.05f;
        Vector3 vect = all_right.transform.localPosition;
        vect.z = val;
        all_right.transform.localPosition = vect;
        val = ho.transform.localPosition.z + 5;
        vect = ho.transform.localPosition;
        vect.z = val;
        ho.transform.localPosition = vect;
        yield return new WaitForSeconds(1.0f);
        RotateY(1.5f);
        yield return new WaitForSeconds(1.50f);
        pers_left.active = true;
        pers_right.active = true;
        QuickFade(pers_left, true); 
        QuickFade(pers_right, true); 
        (GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(this.gameObject, "PersAppearanceSound");
        GameObject goParticle = (GameObject) Instantiate(Resources.Load("Effect/MagicAppearDouble_prefab"), anch.transform.position, anch.transform.rotation); 
        goParticle.transform.parent = anch.transform;                        
        yield return new WaitForSeconds(1.0f);        

        float time = 1.0f;
        iTween.fadeTo(pers_left, new Hashtable { { "time", time }, { "alpha", 1 } });
        objects_left.active = true;                        
        for (int i=1;i<holeft.Length;i++)
        {
            // Objects whose saved flag is false stay inactive, though QuickFade still zeroes their
            // alpha.
            holeft[i].gameObject.active = (bool)lhash[holeft[i].gameObject.name];
            QuickFade(holeft[i].gameObject, true); 
            iTween.fadeTo(holeft[i].gameObject, new Hashtable { { "time", time }, { "alpha", 1 } });
        }
        objects_right.active = true;
        iTween.fadeTo(pers_right, new Hashtable { { "time", time }, { "alpha", 1 } });        
        for (int i=1;i<horight.Length;i++)
        {
            horight[i].gameObject.active = (bool)rhash[horight[i].gameObject.name];
            QuickFade(horight[i].gameObject, true); 
            iTween.fadeTo(horight[i].gameObject, new Hashtable { { "time", time }, { "alpha", 1 } });
        }
        // Stops new particles from both emitters; the burst object itself is destroyed after the
        // clones are made.
        goParticle.transform.Find("MagicAppear_L").gameObject.particleEmitter.emit = false;
        goParticle.transform.Find("MagicAppear_R").gameObject.particleEmitter.emit = false;
        yield return new WaitForSeconds(time);
        card_left2 = CloneCard(card_left);           
        card_right2 = CloneCard(card_right);           
        Destroy(goParticle);
        yield break;
    }

    /// <summary>
    /// Handler for the HOEndStage message registered in OnEnable; it only starts DoHOEndStage as a
    /// coroutine so the timed steps can run over several frames.
    /// </summary>
    public void HOEndStage()
    {
        StartCoroutine_Auto(DoHOEndStage());
    }

    /// <summary>
    /// Closes the round: sends EndStage, fades the console out over 1 s, stops coffer tweens, makes
    /// the coffer opaque, shows the artifacts due for this level and makes it clickable. After 1 s
    /// it sends ShowRelax, except at level 11, where the Survey setting must also be true.
    /// </summary>
    public IEnumerator DoHOEndStage()
    {
        Msg.Call("EndStage");
        iTween.fadeTo(goConsole, new Hashtable { { "time", 1 }, { "alpha", 0 } }); 
        iTween.stop(goCoffer);
        StartCoroutine_Auto(CofferTransp(false));
        CofferArtefact();
        CofferClickable(true);
        yield return new WaitForSeconds(1.0f); 
        int currentStage = GlSingleton.I().GetInt("LevelNumber");
        if (currentStage != 11 || GlSingleton.I().GetSettingsBoolean("Survey")) Msg.Call("ShowRelax");
        yield break;
    }

    /// <summary>
    /// Plays the story event, hides relax and after 0.5 s hides the area through Active(false),
    /// which also makes the coffer clickable again.
    /// </summary>
    public IEnumerator Done()
    {                     
        Msg.Call("PlayStoryEvent", true, true);       
        Msg.Call("HideRelax");                                        
        yield return new WaitForSeconds(0.5f);                              
        StartCoroutine_Auto(Active(false));
        yield break;
    }

    /// <summary>
    /// Gives an object a MeshCollider when it has none, so Unity mouse events can reach it.
    /// </summary>
    public void AddColliderClick(GameObject go)
    {
        MeshCollider mc = (MeshCollider)go.GetComponent("MeshCollider");                      
        if (!mc) go.AddComponent("MeshCollider");   
    }

    /// <summary>
    /// Raises nCrystal by one and fades in, after a 2 s delay, each of the first nCrystal crystals
    /// whose renderer is still off; QuickFade turns the renderer on, so crystals already lit are
    /// skipped on later calls. With six entries in goCrystal, nCrystal must stay at 6 or below.
    /// </summary>
    public void ShowCrystal() 
    {
        nCrystal += 1;
        for (int i=0;i<nCrystal;i++) 
        {                          
            if (!goCrystal[i].renderer.enabled)
            {
                QuickFade(goCrystal[i], true); 
                iTween.fadeTo(goCrystal[i], new Hashtable { { "time", 1 }, { "alpha", 1 }, { "delay", 2 } });
            }                            
        }
    }

    /// <summary>
    /// Finds the first inactive left object and shows the butterfly over its right counterpart,
    /// named by swapping the suffix: 05_Left loses its last five characters and becomes 05_Right.
    /// If no left object leads to a match, the right side is searched the same way, 05_Right losing
    /// six characters to give 05_Left. At most one butterfly starts per call.
    /// </summary>
    public void ShowHint()
    {
        string pairName = null;
        for (int i=1;i<holeft.Length;i++)
        {
            if (!holeft[i].gameObject.active)
            {
                string objName = holeft[i].gameObject.name;
                pairName = objName.Remove(objName.Length - 5) + "_Right";
                for (int j=1;j<horight.Length;j++)
                {
                    if (horight[j].gameObject.name == pairName)
                    {
                        StartCoroutine_Auto(ShowButterfly(horight[j].gameObject));
                        return;
                    }
                }
            }
        }
        for (int i=1;i<horight.Length;i++)
        {
            if (!horight[i].gameObject.active)
            {
                string objName = horight[i].gameObject.name;
                pairName = objName.Remove(objName.Length - 6) + "_Left";
                for (int j=1;j<holeft.Length;j++)
                {
                    if (holeft[j].gameObject.name == pairName)
                    {
                        StartCoroutine_Auto(ShowButterfly(holeft[j].gameObject));
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Makes an invisible copy of a card as its child, 0.5 units nearer in z and named with a
    /// leading underscore, and gives it a collider, the card click handlers and an AudioSource,
    /// placing a clickable surface in front of the card. StartMove destroys these copies before
    /// merging the halves.
    /// </summary>
    public GameObject CloneCard(GameObject src)
    {
        GameObject go = null;
        go = (GameObject)Instantiate(src, src.transform.position, src.transform.rotation);
        go.transform.parent = src.transform;  
        go.transform.localScale = src.transform.localScale;
        go.renderer.enabled = false;
        float val = go.transform.position.z - 0.5f;
        Vector3 vect = go.transform.position;
        vect.z = val;
        go.transform.position = vect;
        go.name = "_"+src.name;                    
        go.AddComponent("MeshCollider");
        go.AddComponent("Button_CardHO");
        go.AddComponent("HiddenObjectClick");
        go.AddComponent("AudioSource");
        return go;
    }

    /// <summary>
    /// Indexes the loaded card by searching all descendants, inactive ones included, for fixed
    /// names; if a name repeats, the last match wins. It hides the people, the object groups and
    /// the artifact, gives each object a collider, deactivates the right-side objects and resets
    /// the crystals to none lit. Artifact visibility is copied from ConfigStory.goArt, and the hint
    /// button and border get fresh SwingMD and ChargeDevice components on energy ID 100 before
    /// SetMaxCharge is sent.
    /// </summary>
    public void FillStruct()
    {                       
        hobjects = ho.GetComponentsInChildren(typeof(Transform), true);
        for (int i=0;i<hobjects.Length;i++)
        {
            string str = hobjects[i].name;
            if (str == "All_Left") 
            {
                all_left = hobjects[i].gameObject;
            }
            else if (str == "All_Right") 
            {
                all_right = hobjects[i].gameObject;
            }
            else if (str == "CardLeft") 
            {
                card_left = hobjects[i].gameObject;
            }
            else if (str == "CardRight") 
            {
                card_right = hobjects[i].gameObject;
            }
            else if (str == "PersLeft") 
            {
                pers_left = hobjects[i].gameObject;
                pers_left.SetActiveRecursively(false);
            }
            else if (str == "PersRight") 
            {
                pers_right = hobjects[i].gameObject;
                pers_right.SetActiveRecursively(false);
            }                        
            else if (str == "Objects_Left") 
            {
                objects_left = hobjects[i].gameObject;
                objects_left.SetActiveRecursively(false);
            }
            else if (str == "Objects_Right") 
            {
                objects_right = hobjects[i].gameObject;
                objects_right.SetActiveRecursively(false);
            }
            else if (str == "Artifact") 
            {
                artifact = hobjects[i].gameObject; 
                artifact.renderer.enabled = false;
            }
        }
        if (objects_left)                        
        {
            // GetComponentsInChildren returns the root's own Transform first, so index 0 is
            // Objects_Left itself and every loop over holeft and horight starts at 1.
            holeft = objects_left.GetComponentsInChildren(typeof(Transform), true);
            for (int i=1;i<holeft.Length;i++)
            {
                AddColliderClick(holeft[i].gameObject);
            }
        }
        if (objects_right)                        
        {
            horight = objects_right.GetComponentsInChildren(typeof(Transform), true);
            for (int i=1;i<horight.Length;i++)
            {
                AddColliderClick(horight[i].gameObject);
                horight[i].gameObject.active = false;
            }
        }
        for (int i=0;i<6;i++)
        {
            goCrystal[i] = GameObject.Find("M_Cons_HO/Border_CBK"+(i+1).ToString("D2"));
            goCrystal[i].renderer.enabled = false;
        }
        nCrystal = 0;  
        for (int i=0;i<=10;i++)
        {
            goArt[i].renderer.enabled = ConfigStory.goArt[i].renderer.enabled;
        }
        SwingMD swh =(SwingMD)goHint.GetComponent("SwingMD");
        if (swh) swh.StartCoroutine_Auto(swh.Destruct());                                      	
        swh = (SwingMD)goHint.AddComponent("SwingMD");
        swh.energyID = 100;
        ChargeDevice cd = (ChargeDevice)goHintBorder.GetComponent("ChargeDevice");
        if (cd) cd.Destruct(); 
        cd = (ChargeDevice)goHintBorder.AddComponent("ChargeDevice");
        cd.energyID = 100;
        cd.maxCount = 30;
        cd.minOffs = (float)0.29;
        cd.maxOffs = (float)0.15*(-1);
        cd.lineOffs = (float)0.015;
        cd.timeCharge = true;
        cd.noSound = true;
        Msg.Call("SetMaxCharge", 100);
    }

    /// <summary>
    /// Sends SetMinCharge 100, spawns a butterfly at the object's position moved 1 less in z, plays
    /// its go clip and destroys it once the clip ends, polling every 0.02 s.
    /// </summary>
    public IEnumerator ShowButterfly(GameObject go)
    {                        
        Msg.Call("SetMinCharge", 100);
        GameObject goButterfly = (GameObject) Instantiate(Resources.Load("Element/Butterfly_prefab"));
        goButterfly.transform.position = go.transform.position;
        float val = goButterfly.transform.localPosition.z - 1;
        Vector3 vect = goButterfly.transform.localPosition;
        vect.z = val;
        goButterfly.transform.localPosition = vect;                        
        goButterfly.animation.Play("go");                           
        (GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(this.gameObject, "ButterflyHintSound");
        while (goButterfly.animation.isPlaying)
        {
            yield return new WaitForSeconds(0.02f);                                  
        }
        Destroy(goButterfly);
        yield break;
    }

    public void Main() {}
}
