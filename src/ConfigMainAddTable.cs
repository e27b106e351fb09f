/*
 * Builds an add-table menu at start: registers the component's object and three named children
 * under interface keys, giving each child mouse-over scaling plus a close or more-games action
 * tied to "MenuMainAddTable". While enabled, it listens for "InterfaceState" messages and re-sends
 * each received state as one "InterfaceEvent" per key in listStartInterface.
 */
using UnityEngine;

[System.Serializable]
public class ConfigMainAddTable : MonoBehaviour 
{
	/// <summary>
	/// Keys re-sent on each state message; they match the three child keys registered in Start.
	/// </summary>
	public string[] listStartInterface;

	public void Start () 
	{
		Interface.Add (gameObject, "iMenuMainAddTable");
		
		GameObject obj;
		Button_MouseOverEx mouseOver;
		
		// The named objects must exist when Start runs, since each Find result is used without a
		// null check.
		obj = GameObject.Find("M_MainAddTable/Border_Close");
		mouseOver = (Button_MouseOverEx)obj.AddComponent("Button_MouseOverEx");
		mouseOver.scaleObjects.Add(obj);
		// Hovering the border also scales the separate close-button object.
		mouseOver.scaleObjects.Add(GameObject.Find("M_MainAddTable/Button_Close"));
		Button_Close clickClose = (Button_Close)obj.AddComponent("Button_Close");
		clickClose.menuName = "MenuMainAddTable";
		Interface.Add (obj, "iMainAddTableClose");
	
		obj = GameObject.Find("M_MainAddTable/Button_SM1");
		mouseOver = (Button_MouseOverEx)obj.AddComponent("Button_MouseOverEx");
		mouseOver.scaleObjects.Add(obj);
		Button_MoreGames moreGames = (Button_MoreGames)obj.AddComponent("Button_MoreGames");
		moreGames.menuName = "MenuMainAddTable";
		moreGames.linkName = "MoreGamesUrl01";
		Interface.Add (obj, "iMainAddTableButton1");
		
		obj = GameObject.Find("M_MainAddTable/Button_SM2");
		mouseOver = (Button_MouseOverEx)obj.AddComponent("Button_MouseOverEx");
		mouseOver.scaleObjects.Add(obj);
		moreGames = (Button_MoreGames)obj.AddComponent("Button_MoreGames");
		moreGames.menuName = "MenuMainAddTable";
		moreGames.linkName = "MoreGamesUrl02";
		Interface.Add (obj, "iMainAddTableButton2");
	}
	
	public ConfigMainAddTable()
	{
		listStartInterface = new string[] {"iMainAddTableButton1", "iMainAddTableButton2", "iMainAddTableClose"};	
	}
	
	public void Main()
	{

	}

	public void OnEnable ()
	{    
		Msg.AddListener(gameObject, "InterfaceState", new MsgDelegate1(InterfaceState));
	}
	
	public void OnDisable ()
	{    
		Msg.RemoveListener(gameObject, "InterfaceState", new MsgDelegate1(InterfaceState));
	}
	
	public void InterfaceState (object st)
	{
		// Example: one state yields three calls, in array order: Button1, Button2, Close.
		for (int i = 0; i < listStartInterface.Length; i++)
		{
			Msg.Call("InterfaceEvent", "ConfigMainAddTable" as object, listStartInterface[i] as object, st);
		}
	}
}
