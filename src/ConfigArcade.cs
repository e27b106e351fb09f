/*
 * Drives the arcade level-select menu. Start finds the scene's season tabs, borders, characters,
 * castles, locks and the 3×7 level buttons by path, wires the play and back buttons, then waits
 * until a color ring prefab is registered before drawing the first tab. ShowTab redraws the whole
 * menu for one season. It raises the chosen tab's text, swaps the borders, and sets each level
 * button's sprite and select component from stored level times, along with the character, castle
 * and lock sprites. "SelectArcadeLevel" messages go through DoSelectArcadeLevel, which clamps the
 * level and derives its season. oldtab carries the last drawn tab between ShowTab calls.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

[System.Serializable]
public class ConfigArcade : MonoBehaviour
{
	public int selectedtab = 0;
	
	// arrays of 4 items for the season tabs
	private GameObject[] btns = new GameObject[4];			// the tab buttons
	private GameObject[] btntxts = new GameObject[4];	// the text on the buttons
	private Vector3[] btnspos = new Vector3[4];			// button positions
	private GameObject[] brds = new GameObject[4];		// the tab borders
	private GameObject[] brdds = new GameObject[4];		// the initial borders
	private GameObject[] txts = new GameObject[4];		// the tab texts

	// arrays of 3 items, 1 for each character
	private GameObject[] persons = new GameObject[3];	// the characters
	private GameObject[] castles = new GameObject[3];	// the castles
	private GameObject[] castlelocks = new GameObject[3];	// thecastlelocks
	/// <summary>
	/// Keyed by character 1 to 3; each value is a Hashtable keyed by level 1 to 7 that holds that
	/// level's button object.
	/// </summary>
	private Hashtable levels = new Hashtable();	// the hashtable containing the 3 knights corresponding level buttons
	/// <summary>
	/// Tab drawn by the previous ShowTab; comparing it with the new tab tells EnableObject whether
	/// the tab actually changed.
	/// </summary>
	private int oldtab = 0;

	public GameObject colorRing;

	// when property changes we modify interface
	public string[] listStartInterface = { "iArcadePlay", "iArcadeBack" };
	public void OnEnable()
	{
		Msg.AddListener("SelectArcadeLevel",new MsgDelegate1(SelectArcadeLevel));
		Msg.AddListener ("JumpArcade",new MsgDelegate(JumpArcade));
		Msg.AddListener(gameObject, "InterfaceState", new MsgDelegate1(InterfaceState));
		
	}
	public void OnDisable()
	{
		Msg.RemoveListener("JumpArcade",new MsgDelegate(JumpArcade));
		Msg.RemoveListener("SelectArcadeLevel",new MsgDelegate1(SelectArcadeLevel));
		Msg.RemoveListener(gameObject, "InterfaceState", new MsgDelegate1(InterfaceState));
	}
	
	public void InterfaceState(System.Object	st)
	{
		// Forwards the received state once for each interface name in listStartInterface, with
		// "ConfigArcade" as the source.
		for (var a = 0 ; a < listStartInterface.Length ; a++) 
			Msg.Call("InterfaceEvent",("ConfigArcade" as System.Object),(listStartInterface[a] as System.Object),st);
	}
	

	public IEnumerator Start()
	{
		Interface.Add(gameObject,"iMenuArcade");
		
		GameObject go = null;
		Button_MouseOverEx bt; 

		// GUI
		GlSingleton.I().Reg("ConfigArcade", this);

		//GUI
		go = GameObject.Find("M_Arcade/Border_Play");
		bt = go.AddComponent("Button_MouseOverEx") as Button_MouseOverEx;
		bt.scaleObjects.Add(go);
		bt.scaleObjects.Add(GameObject.Find("M_Arcade/Button_Play"));
		go.AddComponent("Button_PlayArcadeGame");
		Interface.Add(go,"iArcadePlay");

		//GUI
		go = GameObject.Find("M_Arcade/Border_Back");
		bt = go.AddComponent("Button_MouseOverEx") as Button_MouseOverEx;
		bt.scaleObjects.Add(go);
		bt.scaleObjects.Add(GameObject.Find("M_Arcade/Button_Back"));
		go.AddComponent("Button_BackArcadeM");
		Interface.Add(go,"iArcadeBack");


		brds[0] = GameObject.Find("M_Arcade/Border_Winter");
		brds[1] = GameObject.Find("M_Arcade/Border_Spring");
		brds[2] = GameObject.Find("M_Arcade/Border_Summer");
		brds[3] = GameObject.Find("M_Arcade/Border_Autumn");
		
		btns[0] = GameObject.Find("M_Arcade/Button_Winter");
		btns[1] = GameObject.Find("M_Arcade/Button_Spring");
		btns[2] = GameObject.Find("M_Arcade/Button_Summer");
		btns[3] = GameObject.Find("M_Arcade/Button_Autumn");
		
		btntxts[0] = GameObject.Find("M_Arcade/Button_WinterText");
		btntxts[1] = GameObject.Find("M_Arcade/Button_SpringText");
		btntxts[2] = GameObject.Find("M_Arcade/Button_SummerText");
		btntxts[3] = GameObject.Find("M_Arcade/Button_AutumnText");
		
		// Captured before any ShowTab moves the texts, so the selected text can sit 0.1 above this
		// base and the others return to it exactly.
		for(int a1 = 0; a1 < 4; a1++)
			btnspos[a1]	= btntxts[a1].transform.localPosition;
			
		brdds[0] = GameObject.Find("M_Arcade/Border_WinterDown");
		brdds[1] = GameObject.Find("M_Arcade/Border_SpringDown");
		brdds[2] = GameObject.Find("M_Arcade/Border_SummerDown");
		brdds[3] = GameObject.Find("M_Arcade/Border_AutumnDown");
		
		txts[0] = GameObject.Find("M_Arcade/Text_Winter");
		txts[1] = GameObject.Find("M_Arcade/Text_Spring");
		txts[2] = GameObject.Find("M_Arcade/Text_Summer");
		txts[3] = GameObject.Find("M_Arcade/Text_Autumn");
			
		for(int b = 0; b < 3; b++)
		{
			persons[b] = GameObject.Find("M_Arcade/Pers0"+(b+1));
			
			castles[b] = GameObject.Find("M_Arcade/Castle0"+(b+1));
			castlelocks[b] = GameObject.Find("M_Arcade/CastleLock0"+(b+1));
		}
		
		GameObject btn = null ;

		for (int a = 1 ; a <= 3 ; a++)			
		{
			levels.Add(a,new Hashtable());
			for(int b1 = 1; b1 <= 7; b1++)
			{
				// Builds names such as "M_Arcade/Level_M2_L05" for character 2, level 5.
				btn = GameObject.Find("M_Arcade/Level_M" + a + "_L0" + b1);
				(levels[a] as Hashtable).Add(b1, btn);
			}
		}
		
		// Only the first run seeds SelectedLevel from the player's last arcade level; later runs
		// keep the value already registered.
		if (! GlSingleton.I().Cont("SelectedLevel"))
			GlSingleton.I().Reg("SelectedLevel", GlSingleton.I().Player().GetLastLevel("Arcade"));
		
		// Polls every 0.03 seconds, because the Instantiate below and SetCursor inside ShowTab
		// both need the registered ring.
		while (!GlSingleton.I().Cont("ColorRing"))
			yield return new WaitForSeconds(.03f);
			
		colorRing = Instantiate(GlSingleton.I().GetGO("ColorRing") ) as GameObject;
		
		ShowTab(selectedtab,GlSingleton.I().GetInt("SelectedLevel"));
		yield break;
	}
	
	public void SelectArcadeLevel(System.Object levelnum)
	{
		DoSelectArcadeLevel(System.Convert.ToInt32(levelnum));
	}
	public void DoSelectArcadeLevel(int levelnum)
	{
		// Caps at 84, which is four seasons of 21 levels. There is no lower bound.
		if (levelnum>84 ) levelnum = 84;
		int season = SeasonFromLevel(levelnum);
		ShowTab(season,levelnum);	
	}

	/// <summary>
	/// Groups levels into seasons of 21: levels 1 to 21 give 0, 22 to 42 give 1, and 84 gives 3.
	/// </summary>
	public int SeasonFromLevel(int levelnum)
	{
		int level	= levelnum - 1;
		int season	= (level / 21) ;
		return season;
	}
	
	/// <summary>
	/// A time of 0 means no recorded time and gives state 0. Higher values rank lower: 40 or less
	/// gives 3, 41 to 60 gives 2, and above that gives 1. ShowTab uses 28 + state as the button's
	/// sprite frame.
	/// </summary>
	public int GetState(float val)
	{
		if (val == 0)
			return 0;
			
		else if (val <= 40)
			return 3;
			
		else if (val <= 60)
			return 2;
			
		else
			return 1;
	}
	
	/// <summary>
	/// Times are keyed by the level number as a string. A missing table or key returns 0, which
	/// GetState reads as unplayed.
	/// </summary>
	public float GetTime(int num)
	{
		string ind 	= System.Convert.ToString(num);
		Hashtable times	= GlSingleton.I().Player().GetLevelTimes("Arcade");

		if(times != null)
		if(times.Contains(ind))
			return System.Convert.ToSingle(times[ind]);

		return 0;	
	}
	
	public void SetCursor(GameObject go, int levelnum)
	{
		// Parenting the ring to the button keeps it on that button, and the selection is stored as
		// SelectedLevel.
		colorRing.transform.parent = go.transform;
		colorRing.transform.localPosition = new Vector3(0.01f,.1f*-1,.01f);

		GlSingleton.I().ReReg("SelectedLevel", levelnum);
		
	}
	
	public IEnumerator EnableObject(GameObject obj, bool seta)
	{
		obj.active = true;
		
		// seta is true when the same tab is redrawn. On a tab change, the code stops any running
		// tween, waits one frame, then forces alpha to 1 so the object shows fully.
		if (!seta)
		{
			iTween.stop(obj);
			yield return null;
			GlSingleton.I().SetAlpha( obj, 1);
		}
		
	}
	
	public void DisableObject(GameObject obj)
	{
		obj.active = false;
	}

	public void ShowTab(int tab, int levelnum)
	{
		selectedtab = tab;
		
		Button_ArcadeTab btn  = null;
		GameObject bord	= null;
		int state			= -1;
		
		Button_ArcadeLevelSelect Btn  = null;

		bool ring = false;
		
		Hashtable castles	= GlSingleton.I().Player().GetCastles("Arcade");
		int value;
		int charnum;
		GraphicUtils sprites	= GlSingleton.I().Get("GraphicUtils") as GraphicUtils;
		for (int a = 0 ; a < 4 ; a++) 
		{
		
			if (a == tab)
			{
				// The selected tab drops its click component, while unselected tabs get one added
				// in the else branch.
				Button_ArcadeTab tabButton = btns[a].GetComponent("Button_ArcadeTab") as Button_ArcadeTab;
				if(tabButton)
					Destroy(tabButton);
	
				float y = btnspos[a].y + .1f;
				
				Vector3 temp = btntxts[a].transform.localPosition;
				temp.y = y;
				btntxts[a].transform.localPosition = temp;
				
				StartCoroutine(EnableObject(brds[a],(tab == oldtab)));
				StartCoroutine(EnableObject(txts[a],(tab == oldtab)));
				
				DisableObject(brdds[a]);
				
				for(int b = 1; b<=3; b++)
				{
					int val = 0;
					for(int c = 1; c<=7 ; c++)
					{
						bord	= (levels[b] as Hashtable)[c] as GameObject; 
						// Global level number. For example, tab 1, character 2, button 3 gives 21
						// + 7 + 3 = 31.
						val		= tab * 21 + (b-1)*7 + c ;
						
						
						if (levelnum == val)
						{
							SetCursor(bord,val);
							ring = true;
						}
						state	= GetState(GetTime(val));
						
						// A button is selectable if it has a time, if CheatMode is 1 or 2, or if
						// it is the current level. Otherwise it gets frame 51 and loses its select
						// component.
						if (state != 0 || GlSingleton.I().GetInt("CheatMode") == 1 || GlSingleton.I().GetInt("CheatMode") == 2 || val==levelnum)
						{
							sprites.SetSpriteAtlas(bord,8,8,28+state,false);
							Btn		= bord.GetComponent("Button_ArcadeLevelSelect") as Button_ArcadeLevelSelect;
							
							if(!Btn)
								Btn = bord.AddComponent("Button_ArcadeLevelSelect") as Button_ArcadeLevelSelect;
							Btn.level = val;
						}
						else 
						{
							sprites.SetSpriteAtlas(bord,8,8,51,false);
							Btn	= bord.GetComponent("Button_ArcadeLevelSelect") as Button_ArcadeLevelSelect;
							if(Btn)
								Destroy(Btn);
						}
					}
					
					// charnum runs from 0 to 11 across tabs and characters. The castle frame is
					// charnum + 11, except that charnum 0 uses 23.
					charnum = tab * 3 + b-1 ;
					sprites.SetSpriteAtlas(persons[b-1],8,8,charnum,false);
					value = charnum + 11;
					if (value==11)
						value = 23;
					sprites.SetSpriteAtlas(this.castles[b-1],8,8,value,false);
					
					string val2 =System.Convert.ToString(charnum + 1);
					// Castle keys are charnum + 1 as a string. The lock shows when the key is
					// missing or its value is false.
					if (!castles.Contains(val2) || Equals(castles[val2], false))
					{

						StartCoroutine(EnableObject(castlelocks[b-1],(tab == oldtab)));
						sprites.SetSpriteAtlas(castlelocks[b-1],8,8,27,false);	
					}
					else
						DisableObject(castlelocks[b-1]);
				}
			}
			else
			{
				float y2 = btnspos[a].y;
				
				Vector3 temp1 = btntxts[a].transform.localPosition;
				temp1.y = y2;
				btntxts[a].transform.localPosition = temp1;
				
				btn = btns[a].GetComponent("Button_ArcadeTab") as Button_ArcadeTab;
				if (!btn)
				{
					btn =  btns[a].AddComponent("Button_ArcadeTab") as Button_ArcadeTab;
					btn.tab=a;
					btn.moveObjects.Add(btntxts[a]);
					btn.moveObjects.Add(brdds[a]);
				}
				
				DisableObject(brds[a]);
				StartCoroutine(EnableObject(brdds[a],(tab == oldtab)));
				DisableObject(txts[a]);			
			}
				
						
			// Runs after each tab iteration. If the selected level was not found on the drawn tab,
			// the ring is moved to world z = -1.
			if (! ring)
			{
				Vector3 pos = colorRing.transform.position;
				float ringZ = -1;
				pos.z = ringZ;
				colorRing.transform.position = pos;
			}
		}
		oldtab = tab;
	}
	
	public void JumpArcade()
	{

		// Toggles local z between 0 and 3. Any z other than 0 goes back to 0.
		if (this.gameObject.transform.localPosition.z == 0)
		{
			int pos =3;
			Vector3 temp = this.gameObject.transform.localPosition;
			temp.z = pos;
			this.gameObject.transform.localPosition = temp;
		}
		else 
		{
			int pos2 =0;
			Vector3 temp2 = this.gameObject.transform.localPosition;
			temp2.z = pos2;
			this.gameObject.transform.localPosition = temp2;
		}
	}
	
	public void Main()
	{
	}

}
