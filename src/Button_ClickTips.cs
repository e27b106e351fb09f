/*
 * Closes a tips panel when the player clicks outside it or presses Escape, Return, Enter or Space,
 * then sends HideTips with tipsnum. HideMenu sets butbusy, so every later Update returns at once
 * and the panel is hidden only once.
 */
using UnityEngine;

[System.Serializable]
public class Button_ClickTips : MonoBehaviour
{	
	public int tipsnum;
	public bool butbusy;

	public void Update ()
	{
		if (butbusy) return;

		if (Input.GetMouseButtonDown(0) && TranslateClick())
		{
			HideMenu();			
		}
		
		if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Space))
		{			
			HideMenu();
		}
	}
	
	public bool TranslateClick ()
	{
		RaycastHit[] hits = null;
	
		Camera mainCamera = (Camera)GlSingleton.I().Get("Camera");
		
		Ray mouseRay = mainCamera.ScreenPointToRay(Input.mousePosition);
		
		hits = Physics.RaycastAll(mouseRay);
		
		// A click that hits nothing returns false, so clicking empty space leaves the tips open.
		if (hits.Length == 0)
			return false;
	
		// Returns false if any hit is this object or its TipsHolePlane child, so the result is
		// true only when every hit lies elsewhere.
		for (int i=0; i<hits.Length; i++)
		{		
			if (hits[i].transform.gameObject == this.gameObject)
				return false;
			if (hits[i].transform.gameObject == this.gameObject.transform.Find("TipsHolePlane").gameObject)
				return false;
		}
		
		return true;
	}	
	
	public void HideMenu ()
	{
		butbusy = true;
		if (Stat.isLog) Debug.Log("-- HideTips from Button_ClickTips");
		SoundUtils su = (SoundUtils)GlSingleton.I().Get("SoundUtils");
		su.PlaySound(this.gameObject, "ButtonClickSound");
		
		Msg.Call("HideTips", tipsnum);
	}
	
	public void Main() {}
}
