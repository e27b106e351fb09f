/*
 * Wires the quit-confirmation dialog. It registers itself as "iMenuQuit". The No border gets hover
 * scaling and a Button_Done told its menu is "MenuQuit". The Yes border gets hover scaling and
 * Button_QuitYes. Each button is registered under the ids that InterfaceState rebroadcasts with
 * "ConfigQuit" as the sender.
 */
using UnityEngine;
using System;

[Serializable]
public class ConfigQuit : MonoBehaviour
{
	public string[] listStartInterface = new string[2] { "iQuitNo", "iQuitYes" };

	public void OnEnable()
	{
		Msg.AddListener(gameObject, "InterfaceState", InterfaceState);
	}

	public void OnDisable()
	{
		Msg.RemoveListener(gameObject, "InterfaceState", InterfaceState);
	}

	public void InterfaceState(object st)
	{
		for (int i = 0; i < listStartInterface.Length; i++)
		{
			Msg.Call("InterfaceEvent", "ConfigQuit", listStartInterface[i], st);
		}
	}

	public void Start()
	{
		Interface.Add(base.gameObject, "iMenuQuit");
		GameObject gameObject = GameObject.Find("M_Quit/Border_ButtonCenter");
		Button_MouseOverEx button_MouseOverEx = (Button_MouseOverEx)gameObject.AddComponent("Button_MouseOverEx");
		button_MouseOverEx.scaleObjects.Add(gameObject);
		button_MouseOverEx.scaleObjects.Add(GameObject.Find("M_Quit/Button_No"));
		Button_Done button_Done = gameObject.AddComponent("Button_Done") as Button_Done;
		// Button_Done is a shared button type, so it is given the name of the menu it belongs to.
		button_Done.menuName = "MenuQuit";
		Interface.Add(gameObject, "iQuitNo");
		gameObject = GameObject.Find("M_Quit/Border_ButtonCenter01");
		button_MouseOverEx = (Button_MouseOverEx)gameObject.AddComponent("Button_MouseOverEx");
		button_MouseOverEx.scaleObjects.Add(gameObject);
		button_MouseOverEx.scaleObjects.Add(GameObject.Find("M_Quit/Button_Yes"));
		Component comp = gameObject.AddComponent("Button_QuitYes");
		Interface.Add(gameObject, "iQuitYes");
	}

	public void Main()
	{
	}
}
