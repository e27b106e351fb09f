/*
 * Sets up the confirm-new-game dialog by registering the menu and its Yes and No buttons with
 * Interface and giving both hover scaling. Any InterfaceState sent to this object is forwarded to
 * both buttons.
 */
using UnityEngine;

[System.Serializable]
public class ConfigConfirmNewGame : MonoBehaviour
{
	public string[] listStartInterface = new string[] 
		{"iConfirmNewGameYes", "iConfirmNewGameNo"};

	
	public void OnEnable()
	{    Msg.AddListener(gameObject, "InterfaceState", InterfaceState);	}
	
	
	public void OnDisable()
	{	Msg.RemoveListener(gameObject, "InterfaceState", InterfaceState);	}
	
	
	public void InterfaceState(object st)
	{
		for (int i = 0; i < listStartInterface.Length; i += 1)
		{
			// Each call is tagged with this class name, so both buttons receive the same state.
			Msg.Call("InterfaceEvent", "ConfigConfirmNewGame", listStartInterface[i], st); 
		}
	}

	// Use this for initialization
	public void Start ()
	{	
		Interface.Add(gameObject, "iMenuConfirmNewGame");
		
		GameObject obj = null;
		Button_MouseOverEx btn = null;
		
		obj = GameObject.Find("M_ConfirmNewGame/Border_ButtonCenter01");
		btn = (Button_MouseOverEx)obj.AddComponent("Button_MouseOverEx");
		btn.scaleObjects.Add(obj);
		btn.scaleObjects.Add(GameObject.Find("M_ConfirmNewGame/Button_Yes"));
		// The Yes border is Border_ButtonCenter01, not the plain Border_ButtonCenter used for No.
		Button_NewGame butn1	= (Button_NewGame)obj.AddComponent("Button_NewGame");
		Interface.Add(obj, "iConfirmNewGameYes");
		
		obj = GameObject.Find("M_ConfirmNewGame/Border_ButtonCenter");
		btn = (Button_MouseOverEx)obj.AddComponent("Button_MouseOverEx");
		btn.scaleObjects.Add(obj);
		btn.scaleObjects.Add(GameObject.Find("M_ConfirmNewGame/Button_No"));
		Button_ContinueGame butn2	= (Button_ContinueGame)obj.AddComponent("Button_ContinueGame");
		// The No button is given the name of this dialog's menu.
		butn2.menuName = "MenuConfirmNewGame";
		Interface.Add(obj, "iConfirmNewGameNo");


	}

public void Main()
	{}
}
