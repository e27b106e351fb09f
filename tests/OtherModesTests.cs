using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;
using static GameRun;

// Puzzle, hidden-object card, ten hidden and hint, through the host on the story
// levels 3-5 of Load/Scenario.plist.
[Collection("game")]
public class OtherModesTests
{
	private const string Profile = "_1_0041006E006E.plist";

	// A run whose profile "Ann" has the story at the given level.
	private static GameRun StoryAt(int level)
	{
		GameRun run = new GameRun();
		GlobalIntro boot = new GlobalIntro();
		string players = Path.Combine(run.dir, "home", ".config", boot.company, boot.game, "Players");
		Directory.CreateDirectory(Path.Combine(players, "1"));
		Hashtable story = new Hashtable { { "LastLevel", level }, { "Difficulty", "Action" } };
		PListSerializer.SavePlistToFile(Path.Combine(players, Profile), new Hashtable { { "Arcade", new Hashtable() }, { "Story", story } });
		return run;
	}

	// Boot, skip the intro, continue the story and play its current level; then the given lines.
	private static string Play(GameRun run, params string[] lines)
	{
		string[] start = { "click M_Main/B_PlayStory", "wait 2", "click M_ContinueGame/Border_ContinueGame", "wait 3", "click M_Story/Button_Play", "wait 6" };
		string log = run.Play(Script(LaterRun, start, lines));
		Assert.DoesNotContain("Host error", log);
		return log;
	}

	private static Hashtable Player(GameRun run, string type)
	{
		return (Hashtable)Plist(Path.Combine(run.UserFolder, "Players", Profile))[type];
	}

	[Fact]
	public void PuzzleSwapsTwoPiecesLocksPlacedOnesAndTheSolvedPuzzleShowsTheRelaxOverlay()
	{
		// P001 has pieces 0/1 and 2/3 swapped; piece 5 is in place (no collider, so its click is lost).
		using (GameRun run = StoryAt(3))
		{
			Play(run, "click Pzl4x6-5", "click Pzl4x6-0", "click Pzl4x6-1", "click Pzl4x6-2", "click Pzl4x6-2", "wait 1",
				"key Escape", "wait 2", "key Escape", "wait 2", "click Pzl4x6-3", "click Pzl4x6-2", "wait 4",
				"click M_ClickContinue_prefab(Clone)/ClickPlane", "wait 3");
			Assert.DoesNotContain("PiecesClickOff", run.output.Substring(0, run.output.IndexOf("> click Pzl4x6-3")));
			Assert.Contains("PiecesClickOff", run.After("> click Pzl4x6-3"));
			Assert.Contains("Show main window MenuStory", run.After("> click M_ClickContinue_prefab(Clone)/ClickPlane"));
			// The abort's snapshot: one real swap (the self-swap adds no step), both pieces in place.
			Hashtable saved = Plist(Path.Combine(run.UserFolder, "Players", "1", "P001.plist"));
			Assert.Equal(1, saved["step"]);
			Assert.Equal(0, ((Hashtable)saved["hashPos"])["0"]);
			Assert.Equal(90, Player(run, "Story")["LevelScore"]);
			Assert.Equal(4, Player(run, "Story")["LastLevel"]);
		}
	}

	[Fact]
	public void HiddenObjectCardWaitsForThePairThenAddsTheCharacterAndShowsTheRelaxOverlay()
	{
		// H001: 01_Left shows, 01_Right is missing; a click on the right card where it is missing
		// finds it through the cursor's mirrored ray.
		using (GameRun run = StoryAt(4))
		{
			Play(run, "wait 8", "move All_Right/CardRight", "wait 1", "click All_Right/CardRight", "wait 20",
				"click M_ClickContinue_prefab(Clone)/ClickPlane", "wait 3");
			Assert.DoesNotContain("PiecesClickOff", run.output.Substring(0, run.output.IndexOf("> click All_Right/CardRight")));
			Assert.Contains("PiecesClickOff", run.After("> click All_Right/CardRight"));
			Assert.Contains("Show main window MenuStory", run.After("> click M_ClickContinue_prefab(Clone)/ClickPlane"));
			Assert.Equal(true, ((Hashtable)Player(run, "Story")["StumpTable"])["2"]);
			Assert.Equal(100, Player(run, "Story")["LevelScore"]);
			Assert.Equal(5, Player(run, "Story")["LastLevel"]);
		}
	}

	[Fact]
	public void TenHiddenCountsEachObjectOnceAndTheTenthShowsTheRelaxOverlay()
	{
		using (GameRun run = StoryAt(5))
		{
			// Object 1 is clicked twice.
			Play(run, "click 01_Cup_01", "wait 2", "click 01_Cup_01", "click 01_Cup_02", "click 01_Cup_03",
				"click 01_Cup_04", "click 01_Cup_05", "click 01_Cup_06", "click 01_Cup_07", "click 01_Cup_08", "click 01_Cup_09",
				"wait 3", "click 01_Cup_10", "wait 5", "click M_ClickContinue_prefab(Clone)/ClickPlane", "wait 3");
			Assert.DoesNotContain("PiecesClickOff", run.output.Substring(0, run.output.IndexOf("> click 01_Cup_10")));
			Assert.Contains("PiecesClickOff", run.After("> click 01_Cup_10"));
			Assert.Contains("Show main window MenuStory", run.After("> click M_ClickContinue_prefab(Clone)/ClickPlane"));
			Assert.Equal(300, Player(run, "Story")["LevelScore"]);
			Assert.Equal(6, Player(run, "Story")["LastLevel"]);
		}
	}

	[Fact]
	public void HintPlacesAPieceEmptiesItsChargeAndWorksAgainAfter30Seconds()
	{
		// Each working hint puts one of P001's two swapped pairs in place (+30); the second ends it.
		using (GameRun run = StoryAt(3))
		{
			Play(run, "click M_Cons_Puzzle/Button_Hint", "wait 1", "click M_Cons_Puzzle/Button_Hint", "wait 26",
				"click M_Cons_Puzzle/Button_Hint", "wait 5", "click M_Cons_Puzzle/Button_Hint", "wait 3");
			Assert.DoesNotContain("PiecesClickOff", run.output.Substring(0, run.output.IndexOf("> wait 5")));
			Assert.Contains("PiecesClickOff", run.After("> wait 5"));
			Assert.Equal(60, Player(run, "Story")["LevelScore"]);
		}
	}

	[Fact]
	public void ClicksOnTransparentPixelsFindNothing()
	{
		// TenClick and HiddenObjectClick read the hit texel; a see-through one lets the click pass.
		GameObject plane = GameObject.CreatePrimitive(PrimitiveType.Plane);
		Texture2D tex = new Texture2D(2, 1);
		tex.SetPixel(0, 0, new Color(1, 1, 1, 0));
		plane.renderer.material.mainTexture = tex;
		Ray onClearHalf = new Ray(new Vector3(-2.5f, 10, 0), Vector3.down);
		try
		{
			Assert.False(((TenClick)plane.AddComponent(typeof(TenClick))).FindObject(onClearHalf));
			Assert.False(((HiddenObjectClick)plane.AddComponent(typeof(HiddenObjectClick))).FindObject(onClearHalf));
		}
		finally
		{
			Object.DestroyImmediate(plane);
		}
	}
}
