/*
 * Plays the end-of-level banner and records the player's level results when level-end messages
 * arrive. Listeners registered in OnEnable send each end message to a coroutine guarded by
 * onEndLevel, so only one ending sequence starts until EndLevelReset clears the flag. Start must
 * run before any ending, because it finds the banner animation and the seven text renderers that
 * ShowMessage indexes. EndingSequence stores the time, castle state, last level and score, saves
 * the player, waits for the animation and then shows tips. GoalComplete handles the goal message
 * separately: outside Story it ends the level, and in Story it clears defense blocks before
 * artifact liberty starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class ConfigPerfectFly : MonoBehaviour
{   
  public Animation anim;
  public Vector3 pos;
  public Renderer[] txts;
  
  private bool onEndLevel;
  
  public ConfigPerfectFly()
  {
    onEndLevel = false;
  }

  public void OnEnable()
  {
    Msg.AddListener("EndLevelMatch3", new MsgDelegate(this.EndLevelMatch3));
    Msg.AddListener("EndLevelOther", new MsgDelegate(this.EndLevelOther));
    Msg.AddListener("EndLevelReset", new MsgDelegate(this.EndLevelReset));
    Msg.AddListener("EndStage", new MsgDelegate(this.EndStage));
    
    Msg.AddListener("GoalComplete", new MsgDelegate(this.GoalComplete));
  }
  
  public void OnDisable()
  {
    Msg.RemoveListener("EndLevelMatch3", new MsgDelegate(this.EndLevelMatch3));
    Msg.RemoveListener("EndLevelOther", new MsgDelegate(this.EndLevelOther));
    Msg.RemoveListener("EndLevelReset", new MsgDelegate(this.EndLevelReset));
    Msg.RemoveListener("EndStage", new MsgDelegate(this.EndStage));
    
    Msg.RemoveListener("GoalComplete", new MsgDelegate(this.GoalComplete));
  }
  
  public void Start()
  {
    GameObject tmp = GameObject.Find("M_PerfectFly");
    anim = tmp.animation;
    // Every clip plays at 0.8 speed, which lengthens how long anim.isPlaying stays true in the
    // wait loops below.
    foreach (AnimationState state in anim)
    {
      state.speed = 0.8f;
    }
    // The resting position is kept so EndingSequence can move the banner to the origin while it
    // shows and restore it afterwards.
    pos = this.gameObject.transform.localPosition;
    
    // Slots 0-4 hold Text_01 to Text_05, slot 5 NoMoved and slot 6 StageCompleted; ShowMessage ids
    // index this array.
    txts = new Renderer[7];
    for(int i = 0 ; i < 5 ; i++)
    {
      txts[i]=GameObject.Find("M_PerfectFly/Text_0"+(i+1)).renderer;
      txts[i].enabled = false;
    }
    txts[5]=GameObject.Find("M_PerfectFly/NoMoved").renderer;
    txts[5].enabled = false;
    txts[6]=GameObject.Find("M_PerfectFly/StageCompleted").renderer;
    txts[6].enabled = false;
  }

  /// <summary>
  /// Shows one text, replays the shared animation from its start, polls every 0.01s until it stops,
  /// then hides that text again.
  /// </summary>
  public IEnumerator ShowMessage(int id)
  {
    txts[id].enabled = true;

    anim.Rewind();
    anim.Play();
    
    while(anim.isPlaying)
      yield return new WaitForSeconds(0.01f);
    txts[id].enabled = false;
  }

  public void EndLevelReset()
  {
    onEndLevel = false;
  }

  public void EndLevelMatch3()
  {
    // The flag is set at the top of the coroutine, and StartCoroutine runs that part at once, so a
    // second end message in the same frame is already rejected.
    if (!onEndLevel) StartCoroutine(DoEndLevelMatch3());
  }
  public void EndLevelOther()
  {
    if (!onEndLevel)
      StartCoroutine(DoEndLevelOther());
  }
  public void EndStage()
  {
    if (!onEndLevel)
      StartCoroutine(DoEndStage());
  }
  
  private IEnumerator DoEndLevelMatch3()
  {
    onEndLevel = true;
  
    // The integer form of Random.Range excludes the maximum, so n is 0 to 3, picking one of
    // Text_01 to Text_04.
    int n = Random.Range(0,4);
    yield return StartCoroutine(EndingSequence(n));
    
    // ShowResult is sent only after the whole ending sequence, including the save, has finished.
    Msg.Call("ShowResult");
  }
  
  private IEnumerator DoEndLevelOther()
  {
    onEndLevel = true;
  
    int n = Random.Range(0,4);
    yield return StartCoroutine(EndingSequence(n));
  }
  
  private IEnumerator DoEndStage()
  {
    onEndLevel = true;
  
    yield return StartCoroutine(EndingSequence(6));
  }
  
  public void CheckCastle(string gametype, int levelnum)
  {
    // Levels form castles of seven: level 15 gives (14)/7+1 = 3, and lt_start = 15 covers levels
    // 15-21.
    int completed = (levelnum-1)/7 + 1;
    string castlnum = System.Convert.ToString(completed);
    Hashtable cs = GlSingleton.I().Player().GetCastles(gametype);
    bool checks = false;
    if (cs.Contains(castlnum)) {
      checks = System.Convert.ToBoolean(cs[castlnum]);
    }
    // A castle not yet marked complete is awarded only if all seven levels have a stored time of
    // at most 40. A castle already marked complete reports false.
    if (!checks) {
      Hashtable lt = GlSingleton.I().Player().GetLevelTimes(gametype);
      int lt_start = (completed-1) * 7 + 1;
      checks = true;
      string i_level_num;
      float flt;
      for (int x=lt_start; x<lt_start+7; x++) {
        i_level_num = System.Convert.ToString(x);
        if (lt.Contains(i_level_num)) {
          flt = System.Convert.ToSingle(lt[i_level_num]);
          if (flt > 40) {
            checks = false;
          }
        } else {
          checks = false;
        }
      }
      
      GlSingleton.I().Player().SetCastles(gametype, completed, checks);
      GlSingleton.I().ReReg("DoCastleEnabled", checks);
    } else {
      GlSingleton.I().ReReg("DoCastleEnabled", false);
    }
  }
  
  private IEnumerator EndingSequence(int num)
  {
    transform.localPosition = Vector3.zero;
    StartCoroutine(ShowMessage(num));
    (GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(this.gameObject,"LevelCompletedSound");

    BackgroundMusicPlayer bg = (BackgroundMusicPlayer)GlSingleton.I().Get("BackgroundMusicPlayer");
    float vol = bg.gameObject.audio.volume;
    // The fade runs on the music player's own coroutine, so it continues independently of this
    // object.
    bg.StartCoroutine(bg.FadeInOut(bg.gameObject.audio, 0));
    
    string gametype = GlSingleton.I().GetString("GameType");
    int levelnum = GlSingleton.I().GetInt("LevelNumber");
    float timepercent = (GlSingleton.I().Get("TimeManager") as TimeManager).GetTimePercent();
    
    Msg.Call("TimeStop");
    Msg.Call("PiecesClickOff");
    // The time is stored before CheckCastle so the level just finished counts toward its castle.
    GlSingleton.I().Player().SetLevelTimes(gametype, levelnum, timepercent);
    
    CheckCastle(gametype, levelnum);
 
    int numLast = GlSingleton.I().Player().GetLastLevel(gametype);
    
    // The last level advances only when the finished level is the furthest one reached. Replaying
    // an earlier level leaves it unchanged.
    if (levelnum == numLast)
    {
      levelnum++;
      GlSingleton.I().Player().SetLastLevel(gametype, levelnum);
    }
    
    GlSingleton.I().Player().SetLastLevelComplited(gametype, 0);

    GlSingleton.I().Player().SetTotalScore(gametype, GlSingleton.I().GetInt("TotalScore"+gametype));

    PlayerProp.SaveActivePlayer();
    
    while(anim.isPlaying)
      yield return new WaitForSeconds(0.01f);

    transform.localPosition = pos;
    
    // These checks use numLast from before the increment, so finishing level 11 as the furthest
    // Story level triggers the arcade branch.
    if (GlSingleton.I().GetSettingsBoolean("Survey"))
    {
      if (numLast == 31 && gametype == "Story")
        Msg.Call("ShowTips",122);
    }
    else
    {
      if (numLast == 11 && gametype == "Story")
      {
        if (GlSingleton.I().Player().GetGameLock("Arcade"))
        {
          Msg.Call("ShowTips",118);
          Msg.Call("UnlockArcade");
        }
        else
          Msg.Call("ShowRelax");
      }
    }
  }

  public void GoalComplete()
  {
    if (GlSingleton.I().GetString("GameType") != "Story")
    {
      Msg.Call("DropMagicDevice");
      Msg.Call("EndLevelMatch3");
    }
    else
    {
      // The GoalComplete value gates DoGoalComplete so it does not start again while the value
      // stays true.
      if (!GlSingleton.I().Cont("GoalComplete") || !GlSingleton.I().GetBoolean("GoalComplete"))
        StartCoroutine(DoGoalComplete());
    }
  }
  
  public IEnumerator DoGoalComplete()
  {
    GlSingleton.I().ReReg("GoalComplete",true);

    LayerBlocks lb = (LayerBlocks)GlSingleton.I().GetGA().GetLayer("Blocks");
    if(lb.defElements.Count > 0 )
    {
      GameObject defensePrefab = GlSingleton.I().GetGO("ArtifactDefense");
      // The tag is set on the prefab object itself, so the instances made in ExplodeDefense carry
      // it.
      defensePrefab.tag = "nomerge";
      List<GameObject> arrIce = new List<GameObject>();
      GameObject gDef ;
      // arrIce ensures an ice object shared by several cells is pushed back 5 units and sounded
      // only once. Each cell still gets two explosions, one frame apart.
      foreach(Vector2 pos in lb.defElements.Keys)
      {
        gDef = (GameObject)lb.defElements[pos];
        if(!arrIce.Contains(gDef))
        {
          Vector3 defPos = gDef.transform.position;
          defPos.z -= 5;
          gDef.transform.position = defPos;
          (GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(gDef, "IceDefenseExplodeSound");
          arrIce.Add(gDef);
        }
        this.StartCoroutine(ExplodeDefense(defensePrefab, lb, pos));
        yield return null;
        this.StartCoroutine(ExplodeDefense(defensePrefab, lb, pos));
        yield return null;
      }

      // QuakeAndDrop is added only after every cell has been processed, and then the dictionary is
      // emptied.
      foreach (GameObject o in arrIce) {
        o.AddComponent("QuakeAndDrop");
      }

      lb.defElements.Clear();
    }

    Msg.Call("DropCrow");

    if (GlSingleton.I().GetString("GameType") == "Story")
    {
      int levelNumber = GlSingleton.I().GetInt("LevelNumber");
      // On level 1, and on level 3 in Action difficulty, the tip message carries the 2s wait
      // itself and StartArtifactLiberty follows at once. Otherwise this coroutine waits 2s itself.
      switch (levelNumber)
      {
      case 1:
        Msg.Call("ShowTipsWait", 4, 2f);
        break;
      case 3:
        if (GlSingleton.I().Player().GetDifficulty("Story") == "Action")
          Msg.Call("ShowTipsWait", 119, 2f);
        else
          yield return new WaitForSeconds(2f);
        break;
      default:
        yield return new WaitForSeconds(2f);
        break;
      }
    }
    else
    {
      yield return new WaitForSeconds(2f);
    }

    Msg.Call("StartArtifactLiberty");
  }
  
  public IEnumerator ExplodeDefense(GameObject adPrefab, LayerBlocks lb, Vector2 pos)
  {
    // A random delay of 0 to 1s staggers the explosions across cells.
    yield return new WaitForSeconds(1.000000f*UnityEngine.Random.value);
    
    GameObject edPrefab = null;
    Vector3 localpos = lb.GetXYObject(Vector3.zero, pos); 
    edPrefab = (GameObject)Instantiate(adPrefab);
    // The half-scale copy is placed in the block anchor at the cell's local position, moved 2.5
    // units lower in z, and then passed to the Exploder.
    edPrefab.transform.localScale = edPrefab.transform.localScale*0.5f;
    
    edPrefab.transform.parent = lb.elAnchor.transform;
    edPrefab.transform.localPosition = localpos;

    float po = edPrefab.transform.localPosition.z - 2.5f;
    edPrefab.transform.localPosition = new Vector3(edPrefab.transform.localPosition.x,edPrefab.transform.localPosition.y,po);
    
    Exploder exp = (Exploder)GlSingleton.I().Get("Exploder");
    exp.DuplicationCross(edPrefab);
    
    yield return null;
  }

  public void Main(){}
}
