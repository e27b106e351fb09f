/*
 * Builds and shows a ten-place high-score table from the stored "HallOfFame" config. Start sets up
 * the close button and finds the three text objects, so it must run before FillHallOfFame, which
 * runs on the "FillHallOfFame" message. FillHallOfFame merges the active player's current Arcade
 * and Story totals into the table, sorts by score, keeps the top ten and saves them back. It then
 * writes names, game types and scores as parallel newline-separated columns. InterfaceState passes
 * interface state on to the close button.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class ConfigScor : MonoBehaviour
{
	public GameObject playerNames = default(GameObject);
	public GameObject playerTypes = default(GameObject);
	public GameObject playerScores = default(GameObject);
	/// <summary>
	/// With the default 10, the player's two new entries go in keys "11" and "12", the top slots
	/// the sort loop reaches.
	/// </summary>
	public int hallLenght = 10;
	/// <summary>
	/// Each name here is sent the state passed to InterfaceState; "iScorClose" is the name Start
	/// gives the close button.
	/// </summary>
	public string[] listStartInterface = new string[] { "iScorClose" };
	public void OnEnable()
	{
		Msg.AddListener("FillHallOfFame", new MsgDelegate(FillHallOfFame));
		Msg.AddListener(gameObject, "InterfaceState", new MsgDelegate1(InterfaceState));
	}
	public void OnDisable()
	{
		Msg.RemoveListener("FillHallOfFame", new MsgDelegate(FillHallOfFame));
		Msg.RemoveListener(gameObject, "InterfaceState", new MsgDelegate1(InterfaceState));
	}
	public void InterfaceState(object st)
	{
		for (int i = 0; i < listStartInterface.Length; i++)
		{
			Msg.Call("InterfaceEvent", "ConfigScor" as object, listStartInterface[i] as object, st);
		}
	}
	public void Start()
	{
		Interface.Add(gameObject, "iMenuScor");
		GameObject buttonCenter = GameObject.Find("M_Scor/Border_ButtonCenter");
		Button_MouseOverEx button_MouseOverEx = (Button_MouseOverEx)buttonCenter.AddComponent("Button_MouseOverEx");
		button_MouseOverEx.scaleObjects.Add(buttonCenter);
		button_MouseOverEx.scaleObjects.Add(GameObject.Find("M_Scor/Button_Close"));
		Button_Done button_Done = buttonCenter.AddComponent("Button_Done") as Button_Done;
		button_Done.menuName = "MenuScor";
		Interface.Add(buttonCenter, "iScorClose");
		playerNames = GameObject.Find("MenuScor/Text_PlayerNames");
		playerTypes = GameObject.Find("MenuScor/Text_PlayerTypes");
		playerScores = GameObject.Find("MenuScor/Text_PlayerScores");
	}
	public void FillHallOfFame()
	{
		Hashtable configHash = GlSingleton.I().GetConfigHash("HallOfFame");
		Hashtable hall;
		if (configHash != null)
		{
			// Works on a clone, so the stored table changes only through SetConfig at the end.
			hall = (Hashtable)configHash.Clone();
		}
		else
		{
			hall = new Hashtable();
		}
		Hashtable entry = null;
		string activePlayer = GlSingleton.I().Player().GetActivePlayer();
		int pos = 0;
		string key = null;
		int bestStory = -1;
		int score = 0;
		// Removes each old entry of the active player from keys 1 to 10, keeping the highest Story
		// (Type "1") score. A removed key then reads as score 0 in the sort.
		for (pos = 1; pos <= 10; pos++)
		{
			key = Convert.ToString(pos);
			entry = (Hashtable)hall[key];
			if (entry != null && Equals(entry["Name"], activePlayer))
			{
				if (Equals(entry["Type"], "1"))
				{
					score = (int)entry["Score"];
					if (bestStory < score)
					{
						bestStory = score;
					}
				}
				hall.Remove(key);
			}
		}
		entry = new Hashtable();
		entry.Add("Name", activePlayer);
		entry.Add("Type", "2");
		entry.Add("Score", GlSingleton.I().Player().GetTotalScore("Arcade"));
		key = Convert.ToString(hallLenght + 1);
		hall.Add(key, entry);
		entry = new Hashtable();
		entry.Add("Name", activePlayer);
		entry.Add("Type", "1");
		score = GlSingleton.I().Player().GetTotalScore("Story");
		// Keeps the larger of the current Story total and the best stored one, e.g. a total of 300
		// and a stored 450 give 450.
		if (bestStory < score)
		{
			entry.Add("Score", score);
		}
		else
		{
			entry.Add("Score", bestStory);
		}
		key = Convert.ToString(hallLenght + 2);
		hall.Add(key, entry);
		int prev = 0;
		string prevKey = null;
		string nextKey = null;
		Hashtable prevEntry = null;
		int prevScore = 0;
		int entryScore = 0;
		// Insertion sort, ascending, over keys "1" to "12": each entry moves down past strictly
		// larger scores, and a missing key counts as 0. The highest score ends at "12", and of two
		// equal scores the one with the higher key ranks higher.
		for (pos = 2; pos <= 12; pos++)
		{
			key = Convert.ToString(pos);
			entry = (Hashtable)hall[key];
			if (entry != null)
			{
				entryScore = (int)entry["Score"];
			}
			else
			{
				entryScore = 0;
			}
			prev = pos - 1;
			prevKey = Convert.ToString(prev);
			prevEntry = (Hashtable)hall[prevKey];
			if (prevEntry != null)
			{
				prevScore = (int)prevEntry["Score"];
			}
			else
			{
				prevScore = 0;
			}
			while (prev > 0 && prevScore > entryScore)
			{
				nextKey = Convert.ToString(prev + 1);
				if (hall.Contains(nextKey))
				{
					hall[nextKey] = hall[prevKey];
				}
				else
				{
					hall.Add(nextKey, hall[prevKey]);
				}
				prev--;
				prevKey = Convert.ToString(prev);
				prevEntry = (Hashtable)hall[prevKey];
				if (prevEntry != null)
				{
					prevScore = (int)prevEntry["Score"];
				}
				else
				{
					prevScore = 0;
				}
			}
			nextKey = Convert.ToString(prev + 1);
			if (hall.Contains(nextKey))
			{
				hall[nextKey] = entry;
			}
			else
			{
				hall.Add(nextKey, entry);
			}
		}
		Hashtable newHall = new Hashtable();
		string srcKey = null;
		string rankKey = null;
		string names = string.Empty;
		string types = string.Empty;
		string scores = string.Empty;
		// Key 12 becomes rank 1 and key 3 rank 10 (13 - pos); keys 1 and 2 hold the two lowest and
		// are dropped.
		for (pos = 12; pos > 2; pos--)
		{
			srcKey = Convert.ToString(pos);
			rankKey = Convert.ToString(13 - pos);
			entry = (Hashtable)hall[srcKey];
			if (entry != null && !Equals(entry["Score"], 0))
			{
				newHall.Add(rankKey, entry.Clone());
				// A leading space on ranks 1 to 9 lines them up with "10".
				if (rankKey != "10")
				{
					names += " ";
				}
				names = names + rankKey + " ";
				names = names + GetPlayerName(entry["Name"] as string) + ((string)null + '\n');
				types = types + GetGameType(entry["Type"] as string) + ((string)null + '\n');
				scores = scores + entry["Score"] + ((string)null + '\n');
			}
		}
		GlSingleton.I().SetConfig("HallOfFame", newHall);
		GlSingleton.I().ClearHash(hall);
		GlSingleton.I().SetText(playerNames, names);
		GlSingleton.I().SetText(playerTypes, types);
		GlSingleton.I().SetText(playerScores, scores);
	}
	/// <summary>
	/// A name stored as "initLink#" plus a link name is shown as its text from
	/// Texts/HallOfFamePlayers; other names, or links with no text, come back unchanged. nm must
	/// not be null.
	/// </summary>
	public string GetPlayerName(string nm)
	{
		string result;
		if (nm.StartsWith("initLink#"))
		{
			string linkName = nm.Replace("initLink#", string.Empty);
			Hashtable texts = GlSingleton.I().GetHashtable("Texts");
			if (texts.Contains("HallOfFamePlayers"))
			{
				Hashtable players = (Hashtable)texts["HallOfFamePlayers"];
				if (players.Contains(linkName))
				{
					result = (string)players[linkName];
				}
				else
				{
					result = nm;
				}
			}
			else
			{
				result = nm;
			}
		}
		else
		{
			result = nm;
		}
		return result;
	}
	/// <summary>
	/// Looks the type code up in Texts/HallOfFameTypes and falls back to the code itself.
	/// </summary>
	public string GetGameType(string tp)
	{
		string result;
		Hashtable texts = GlSingleton.I().GetHashtable("Texts");
		if (texts.Contains("HallOfFameTypes"))
		{
			Hashtable gameTypes = (Hashtable)texts["HallOfFameTypes"];
			if (gameTypes.Contains(tp))
			{
				result = (string)gameTypes[tp];
			}
			else
			{
				result = tp;
			}
		}
		else
		{
			result = tp;
		}
		return result;
	}
	public void Main()
	{
	}
}
