/*
 * Sets up the continue-game menu by registering it and its Continue and New Game buttons with
 * Interface. It also registers itself in GlSingleton under its class name and stores the mode
 * labels and the episode, level and score text objects in public fields. InterfaceState received
 * on this object is forwarded to both buttons.
 */
using UnityEngine;

[System.Serializable]
public class ConfigContinueGame : MonoBehaviour
{
	
	public GameObject stateAction;
	public GameObject stateRelax;
	
	public GameObject textEpisode;
	public GameObject textLevel;
	public GameObject textScore;

	public string[] listStartInterface = new string[] 
		{"iContinueGameContinue", "iContinueGameNew"};

	
	public void OnEnable()
	{    Msg.AddListener(this.gameObject, "InterfaceState", InterfaceState);	}
	
	
	public void OnDisable()
	{	Msg.RemoveListener(this.gameObject, "InterfaceState", InterfaceState);	}
	
	
	public void InterfaceState(object st)
	{
		for (int i = 0; i < listStartInterface.Length; i += 1)
		{
			Msg.Call("InterfaceEvent", "ConfigContinueGame", listStartInterface[i], st); 
		}
	}

	// Use this for initialization
	public void Start ()
	{	
		Interface.Add(gameObject, "iMenuContinueGame");
		
		// This registration lets other code reach this component, and the text fields it fills
		// below, through GlSingleton.
		GlSingleton.I().Reg("ConfigContinueGame", this);
		
		GameObject obj = null;
		Button_MouseOverEx btn = null;
		
		obj = GameObject.Find("M_ContinueGame/Border_ContinueGame");
		btn = obj.AddComponent("Button_MouseOverEx") as Button_MouseOverEx;
		btn.scaleObjects.Add(obj);
		btn.scaleObjects.Add(GameObject.Find("M_ContinueGame/Button_ContinueGame"));
		Button_PlayStory butn1	= obj.AddComponent("Button_PlayStory") as Button_PlayStory;
		// The Continue button is given this menu's name.
		butn1.menuName = "MenuContinueGame";
		Interface.Add(obj, "iContinueGameContinue");

		obj = GameObject.Find("M_ContinueGame/Border_NewGame");
		btn = obj.AddComponent("Button_MouseOverEx") as Button_MouseOverEx;
		btn.scaleObjects.Add(obj);
		btn.scaleObjects.Add(GameObject.Find("M_ContinueGame/Button_NewGame"));
		Button_ConfirmNewGame butn2	= obj.AddComponent("Button_ConfirmNewGame") as Button_ConfirmNewGame;
		Interface.Add(obj, "iContinueGameNew");

		
		// The menu starts in the ACTION state, with its label shown and the RELAX label hidden.
		stateAction				= GameObject.Find("M_ContinueGame/Text_ACTION");
		stateAction.active		= true;
		stateRelax				= GameObject.Find("M_ContinueGame/Text_RELAX");
		stateRelax.active		= false;

		// The text objects are found under MenuContinueGame, a different root from the
		// M_ContinueGame buttons.
		textEpisode				= GameObject.Find("MenuContinueGame/TextEpisode");
		textLevel				= GameObject.Find("MenuContinueGame/TextLevel");
		textScore				= GameObject.Find("MenuContinueGame/TextScore");
	}

public void Main()
	{}
}
