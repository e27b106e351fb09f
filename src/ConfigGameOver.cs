/*
 * Sets up the game-over dialog with Main Menu and Try Again buttons. When EndTimeGameOver arrives,
 * it runs a coroutine that waits for a clear moment in gameplay, stops play, picks a random
 * time-up message and shows the dialog. InterfaceState received on this object is forwarded to
 * both buttons.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ConfigGameOver : MonoBehaviour
{
	public string[] listStartInterface = new string[] 
		{"iGameOverMenuMain", "iGameOverTryAgain"};


	public GameObject textMsg;
	/// <summary>
	/// These are the area and the largest size passed to SetText when the message is fitted into
	/// textMsg.
	/// </summary>
	public Vector2 textBounds = new Vector2(3.794f, 2.09f);
	public float textMaxSize= 0.21218f;	
					
	
	public void OnEnable()
	{
		Msg.AddListener(this.gameObject, "InterfaceState", InterfaceState);
		
		Msg.AddListener("EndTimeGameOver", EndTimeGameOver);
	}
	
	
	public void OnDisable()
	{
		Msg.RemoveListener(this.gameObject, "InterfaceState", InterfaceState);
		
		Msg.RemoveListener("EndTimeGameOver", EndTimeGameOver);
	}
	
	
	public void InterfaceState(object st)
	{
		for (int i = 0; i < listStartInterface.Length; i += 1)
		{
			Msg.Call("InterfaceEvent", "ConfigGameOver", listStartInterface[i], st); 
		}
	}

	// Use this for initialization
	public void Start ()
	{	
		Interface.Add(gameObject, "iMenuGameOver");
		
		GameObject obj = null;
		Button_MouseOverEx btn = null;
		
		
		obj = GameObject.Find("M_GameOver/Border_Button02");
		btn = obj.AddComponent("Button_MouseOverEx") as Button_MouseOverEx;
		btn.scaleObjects.Add(obj);
		btn.scaleObjects.Add(GameObject.Find("M_GameOver/Button_Menu"));
		Button_MainMenu butn1	= obj.AddComponent("Button_MainMenu") as Button_MainMenu;
		Interface.Add(obj, "iGameOverMenuMain");
		
		obj = GameObject.Find("M_GameOver/Border_Button01");
		btn = obj.AddComponent("Button_MouseOverEx") as Button_MouseOverEx;
		btn.scaleObjects.Add(obj);
		btn.scaleObjects.Add(GameObject.Find("M_GameOver/Button_TryAgain"));
		Button_TryAgain butn2	= obj.AddComponent("Button_TryAgain") as Button_TryAgain;
		butn2.menuName = "MenuGameOver";
		Interface.Add(obj, "iGameOverTryAgain");


		
		textMsg		= GameObject.Find("MenuGameOver/TextMsg");
	}	

	
	public void EndTimeGameOver()
	{
		StartCoroutine(DoEndTimeGameOver());
	}
	
	
	public void TuneText(int msgnum)
	{
		// Each lookup level must exist: the Texts table, its TimeIsUp entry, and the message
		// number as a string. If any is missing, the text is left unchanged.
		if (GlSingleton.I().Cont("Texts"))
		{
			Hashtable texts = GlSingleton.I().GetHashtable("Texts");
			if (texts.Contains("TimeIsUp"))
			{	
				Hashtable lexems = (Hashtable)texts["TimeIsUp"];
				string strNum = msgnum.ToString();
				
				if (lexems.Contains(strNum)) 
				{	
					string strVar = (string)lexems[strNum];
					GlSingleton.I().SetText(textMsg, strVar, textBounds, textMaxSize);
				}
			}
		}	
	}
	

	public IEnumerator DoEndTimeGameOver()
	{
		MenuManager menuManager = (MenuManager)GlSingleton.I().Get("MenuManager");
		BackgroundMusicPlayer bgPlayer	= (BackgroundMusicPlayer)GlSingleton.I().Get("BackgroundMusicPlayer");
		
		// The loop runs only while GamePlay is the main menu and the game-over dialog is not yet
		// shown; the condition is checked again after the dialog has been shown.
		while (menuManager.CheckActiveMain("GamePlay") && !menuManager.CheckActiveModal("MenuGameOver"))
		{
			// Waits in 0.1 s steps while the abort or help dialog or a tip is showing. It then
			// gives up if the player has meanwhile returned to the main menu or a level result has
			// appeared.
			while (menuManager.CheckActiveModal("MenuAbort") || menuManager.CheckActiveModal("MenuHelp")
			|| GlSingleton.I().GetBoolean("ShowingTips")) yield return new WaitForSeconds(0.1f);
			
			if (menuManager.CheckActiveMain("MenuMain") ||
				menuManager.CheckActiveModal("MenuLResult")) break;

			Msg.Call("TimeStop");
			Msg.Call("PiecesClickOff");
			Msg.Call("DropMagicDevice");
			
			
			// The integer range excludes 6, so the message number is 1 to 5; the time-up sound
			// plays only after ShowWindow has completed.
			TuneText(Random.Range(1,6));
			
			bgPlayer.StartCoroutine(bgPlayer.FadeInOut(bgPlayer.gameObject.audio, 0));
			yield return StartCoroutine(menuManager.ShowWindow("MenuGameOver"));
			(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(null, "TimeIsUpSound");
		}
		yield return null;
	}


	public void Main()
	{}
}
