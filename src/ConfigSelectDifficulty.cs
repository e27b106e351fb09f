/*
 * Sets up the difficulty-selection menu once, in Start: a play button and two difficulty choices,
 * Relax and Action. Each choice has a rotating, animated diamond, a border and a text label.
 * Hovering the border or the label scales the diamond, border and shadow together, and both set
 * the same difficulty type. InterfaceState sends an interface state to every registered button
 * name through "InterfaceEvent".
 */
using System;
using UnityEngine;

[Serializable]
public class ConfigSelectDifficulty : MonoBehaviour
{
	/// <summary>
	/// These names match the ones Start registers, so a state change reaches the play button and
	/// both clickable parts of each choice.
	/// </summary>
	public string[] listStartInterface = new string[] { "iSelectDifficultyDone", "iSelectDifficultyRelax", "iSelectDifficultyAction" };
	public void OnEnable()
	{
		Msg.AddListener(gameObject, "InterfaceState", new MsgDelegate1(InterfaceState));
	}
	public void OnDisable()
	{
		Msg.RemoveListener(gameObject, "InterfaceState", new MsgDelegate1(InterfaceState));
	}
	public void InterfaceState(object st)
	{
		for (int i = 0; i < listStartInterface.Length; i++)
		{
			Msg.Call("InterfaceEvent", "ConfigSelectDifficulty" as object, listStartInterface[i] as object, st);
		}
	}
	public void Start()
	{
		Interface.Add(gameObject, "iMenuSelectDifficulty");
		Button_MouseOverEx button_MouseOverEx = null;
		GameObject buttonObject = null;
		// Border_Play gets both the hover scaling and the Button_PlayStory action; the Button_Done
		// graphic only scales with it.
		buttonObject = GameObject.Find("M_SelectDifficulty/Border_Play");
		button_MouseOverEx = (Button_MouseOverEx)buttonObject.AddComponent("Button_MouseOverEx");
		button_MouseOverEx.scaleObjects.Add(buttonObject);
		button_MouseOverEx.scaleObjects.Add(GameObject.Find("M_SelectDifficulty/Button_Done"));
		Button_PlayStory button_PlayStory = (Button_PlayStory)buttonObject.AddComponent("Button_PlayStory");
		button_PlayStory.menuName = "MenuSelectDifficulty";
		Interface.Add(buttonObject, "iSelectDifficultyDone");
		GameObject diamMenu1 = null;
		AnimatedTexturePingPong animatedTexturePingPong = null;
		GameObject borderShadow = null;
		GameObject borderObject = null;
		Button_SelectDifficultyType button_SelectDifficultyType = null;
		// The found diamond is passed to GlSingleton.Reg under "DifficultyDiam_Relax", and the
		// object it returns is the one set up below.
		diamMenu1 = (GameObject)GlSingleton.I().Reg("DifficultyDiam_Relax", GameObject.Find("M_SelectDifficulty/Diam_Relax"));
		diamMenu1.AddComponent("RotateZ");
		animatedTexturePingPong = (AnimatedTexturePingPong)diamMenu1.AddComponent("AnimatedTexturePingPong");
		// Sprite sheet of 8 columns by 4 rows, 32 cells in all, starting at the first cell.
		animatedTexturePingPong.col = 8;
		animatedTexturePingPong.row = 4;
		animatedTexturePingPong.totalcells = 32;
		animatedTexturePingPong.cell = 0;
		borderShadow = GameObject.Find("M_SelectDifficulty/Border_Shadow_Relax");
		borderObject = GameObject.Find("M_SelectDifficulty/Border_Relax");
		button_MouseOverEx = (Button_MouseOverEx)borderObject.AddComponent("Button_MouseOverEx");
		button_MouseOverEx.scaleObjects.Add(diamMenu1);
		button_MouseOverEx.scaleObjects.Add(borderObject);
		button_MouseOverEx.scaleObjects.Add(borderShadow);
		button_SelectDifficultyType = (Button_SelectDifficultyType)borderObject.AddComponent<Button_SelectDifficultyType>();
		button_SelectDifficultyType.difftype = "Relax";
		Interface.Add(borderObject, "iSelectDifficultyRelax");
		// The label reuses diamMenu1, borderObject and borderShadow from the Relax border step, so
		// it must be set up before those variables are reassigned for Action.
		buttonObject = GameObject.Find("M_SelectDifficulty/Text_RELAX");
		button_MouseOverEx = (Button_MouseOverEx)buttonObject.AddComponent("Button_MouseOverEx");
		button_MouseOverEx.scaleObjects.Add(diamMenu1);
		button_MouseOverEx.scaleObjects.Add(borderObject);
		button_MouseOverEx.scaleObjects.Add(borderShadow);
		button_SelectDifficultyType = (Button_SelectDifficultyType)buttonObject.AddComponent<Button_SelectDifficultyType>();
		button_SelectDifficultyType.difftype = "Relax";
		// Label and border share one interface name, so InterfaceState sends them the same state.
		Interface.Add(buttonObject, "iSelectDifficultyRelax");
		// Same steps as Relax, using the Action objects and difficulty type.
		diamMenu1 = (GameObject)GlSingleton.I().Reg("DifficultyDiam_Action", GameObject.Find("M_SelectDifficulty/Diam_Action"));
		diamMenu1.AddComponent("RotateZ");
		animatedTexturePingPong = (AnimatedTexturePingPong)diamMenu1.AddComponent("AnimatedTexturePingPong");
		animatedTexturePingPong.col = 8;
		animatedTexturePingPong.row = 4;
		animatedTexturePingPong.totalcells = 32;
		animatedTexturePingPong.cell = 0;
		borderShadow = GameObject.Find("M_SelectDifficulty/Border_Shadow_Action");
		borderObject = GameObject.Find("M_SelectDifficulty/Border_Action");
		button_MouseOverEx = (Button_MouseOverEx)borderObject.AddComponent("Button_MouseOverEx");
		button_MouseOverEx.scaleObjects.Add(diamMenu1);
		button_MouseOverEx.scaleObjects.Add(borderObject);
		button_MouseOverEx.scaleObjects.Add(borderShadow);
		button_SelectDifficultyType = (Button_SelectDifficultyType)borderObject.AddComponent(typeof(Button_SelectDifficultyType));
		button_SelectDifficultyType.difftype = "Action";
		Interface.Add(borderObject, "iSelectDifficultyAction");
		buttonObject = GameObject.Find("M_SelectDifficulty/Text_ACTION");
		button_MouseOverEx = (Button_MouseOverEx)buttonObject.AddComponent("Button_MouseOverEx");
		button_MouseOverEx.scaleObjects.Add(diamMenu1);
		button_MouseOverEx.scaleObjects.Add(borderObject);
		button_MouseOverEx.scaleObjects.Add(borderShadow);
		button_SelectDifficultyType = (Button_SelectDifficultyType)buttonObject.AddComponent(typeof(Button_SelectDifficultyType));
		button_SelectDifficultyType.difftype = "Action";
		Interface.Add(buttonObject, "iSelectDifficultyAction");
	}
	public void Main()
	{
	}
}
