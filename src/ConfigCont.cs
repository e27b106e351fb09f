/*
 * Adds hover scaling and Yes/No click handlers to the two border objects of the M_Cont dialog;
 * unlike the other menus, it registers nothing with Interface and listens for no messages.
 */
using UnityEngine;



[System.Serializable]
public class ConfigCont : MonoBehaviour
{
	
	// Use this for initialization
	public void Start ()
	{
		GameObject obj = null;
		Button_MouseOverEx btn = null;

		obj = GameObject.Find("M_Cont/Border_ButtonCenter");
		btn = (Button_MouseOverEx)obj.AddComponent("Button_MouseOverEx");
		btn.scaleObjects.Add(obj);
		btn.scaleObjects.Add(GameObject.Find("M_Cont/Button_No"));
		obj.AddComponent("Button_ContNo");
		
		obj = GameObject.Find("M_Cont/Border_ButtonCenter01");
		btn = (Button_MouseOverEx)obj.AddComponent("Button_MouseOverEx");
		btn.scaleObjects.Add(obj);
		btn.scaleObjects.Add(GameObject.Find("M_Cont/Button_Yes"));
		obj.AddComponent("Button_ContYes");
	}

public void Main()
	{}
}
