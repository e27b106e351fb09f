/*
 * Drives the game through GameRun scripts, first on a new profile (FirstRun) and then on the one
 * left behind (LaterRun). It checks the log lines that each click produces and the profile and
 * level plists written under the run's user folder. Log checks cut the output between two script
 * lines with Between or After, so each assertion sees only what followed a given click. Files
 * under the run's Load folder are edited before Play, and SetStory rewrites the profile between
 * two plays of the same run.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;
using Xunit;
using static GameRun;
using Assert = Xunit.Assert;

// Story mode from the main menu to the end of a
// level, through the host; then the rules they rest on, in-process.
[Collection("game")]
public class StoryTests
{
	// First story play: difficulty dialog, story screen 1, its second page, Play.
	private static readonly string[] storyOne = { "click M_Main/B_PlayStory", "wait 2", "click M_SelectDifficulty/Border_Play", "wait 3",
		"click MenuStory/ClickPlane", "wait 2", "click M_Story/Button_Play", "wait 8" };
	/// <summary>
	/// Three presses of the tip's Ok button, two seconds apart, close the tips that open level 1;
	/// the later checks expect tip 3 to be the last of them.
	/// </summary>
	private static readonly string[] closeTips = { "click M_Tips/Group01/Border_Button_Ok", "wait 2", "click M_Tips/Group01/Border_Button_Ok", "wait 2",
		"click M_Tips/Group01/Border_Button_Ok", "wait 2" };


	/// <summary>
	/// Single throws unless exactly one profile file matches, so this helper is only usable after a
	/// run has created its profile.
	/// </summary>
	private static string Profile(GameRun run)
	{
		return Directory.GetFiles(Path.Combine(run.UserFolder, "Players"), "_1_*.plist").Single();
	}

	private static Hashtable Story(GameRun run)
	{
		return (Hashtable)Plist(Profile(run))["Story"];
	}

	/// <summary>Rewrites the active profile with the story progress given (the rest from defaults).</summary>
	private static void SetStory(GameRun run, int level, int score, string difficulty)
	{
		Hashtable story = new Hashtable { { "LastLevel", level }, { "TotalScore", score }, { "Difficulty", difficulty } };
		// The whole file is replaced by a table holding only Story, and an empty return string is
		// how the serializer reports success.
		Assert.Equal(string.Empty, PListSerializer.SavePlistToFile(Profile(run), new Hashtable { { "Story", story } }));
	}

	private static void Edit(GameRun run, string file, Func<string, string> change)
	{
		string path = Path.Combine(run.dir, "Load", file);
		// The game reads its Load files only when it boots, so the tests call this before Play for
		// the edit to take effect.
		File.WriteAllText(path, change(File.ReadAllText(path)));
	}

	private static void TipsOff(GameRun run)
	{
		// string.Replace changes every "<dict>" in Config.plist, so each dictionary in the file,
		// the top one included, gets ShowTips set to false.
		Edit(run, "Config.plist", s => s.Replace("<dict>", "<dict><key>ShowTips</key><false/>"));
	}


	[Fact]
	public void FirstPlayAsksTheDifficultyLaterPlayContinuesAndNewGameResets()
	{
		using (GameRun run = new GameRun())
		{
			// Relax is picked before Play, so the saved Difficulty shows that the choice in the
			// dialog reached the profile.
			string log = run.Play(Script(FirstRun, new[] { "click M_Main/B_PlayStory", "wait 2", "click M_SelectDifficulty/Border_Relax", "wait 1",
				"click M_SelectDifficulty/Border_Play", "wait 3" }));
			Assert.Contains("Show modal window MenuSelectDifficulty", run.After("> click M_Main/B_PlayStory"));
			Assert.Contains("Show main window MenuStory", run.After("> click M_SelectDifficulty/Border_Play"));
			Assert.Equal("Relax", Story(run)["Difficulty"]);

			SetStory(run, 2, 500, "Relax");
			// The first NewGame is backed out with ButtonCenter and the second is confirmed with
			// ButtonCenter01; the checks below tell the two apart.
			log = run.Play(Script(LaterRun, new[] { "click M_Main/B_PlayStory", "wait 2", "click M_ContinueGame/Border_NewGame", "wait 2",
				"click M_ConfirmNewGame/Border_ButtonCenter", "wait 2", "click M_ContinueGame/Border_NewGame", "wait 2",
				"click M_ConfirmNewGame/Border_ButtonCenter01", "wait 2" }));
			Assert.Contains("Show modal window MenuContinueGame", Between(log, "> click M_Main/B_PlayStory", "> click M_ContinueGame/Border_NewGame"));
			Assert.Contains("Show modal window MenuConfirmNewGame", Between(log, "> click M_ContinueGame/Border_NewGame", "> click M_ConfirmNewGame/Border_ButtonCenter"));
			// The newline makes this marker match the whole ButtonCenter line only, never the
			// start of the ButtonCenter01 line.
			Assert.Contains("Show modal window MenuContinueGame", Between(log, "> click M_ConfirmNewGame/Border_ButtonCenter\n", "> click M_ConfirmNewGame/Border_ButtonCenter01"));
			// No difficulty dialog appears before the confirming click, so backing out of the
			// confirm dialog leaves the saved story untouched.
			Assert.DoesNotContain("MenuSelectDifficulty", log.Substring(0, log.IndexOf("> click M_ConfirmNewGame/Border_ButtonCenter01")));
			Assert.Contains("Show modal window MenuSelectDifficulty", run.After("> click M_ConfirmNewGame/Border_ButtonCenter01"));
			Hashtable story = Story(run);
			Assert.Equal(1, story["LastLevel"]);
			Assert.Equal(0, story["TotalScore"]);
			Assert.Equal(string.Empty, story["Difficulty"]);
		}
	}

	[Fact]
	public void StoryScreenTurnsItsPageOpensTheCofferAndPlays()
	{
		using (GameRun run = new GameRun())
		{
			string log = run.Play(Script(FirstRun, new[] { "click M_Main/B_PlayStory", "wait 2", "click M_SelectDifficulty/Border_Play", "wait 3",
				"click M_Story/Button_Play", "wait 1", "click MenuStory/ClickPlane", "wait 2", "key Return", "wait 2" }));
			// Pressing Play on the story screen before its page is turned starts no game play;
			// GamePlay shows only after the later Return.
			Assert.DoesNotContain("GamePlay", Between(log, "> click M_Story/Button_Play", "> key Return"));
			Assert.Contains("StoryNext click occured", run.After("> click MenuStory/ClickPlane"));
			Assert.Contains("Show main window GamePlay", run.After("> key Return"));
			Assert.DoesNotContain("not found!", log);

			SetStory(run, 2, 0, "Action");
			// In the second run the story is at level 2, and the Coffer click comes first; again
			// Play alone starts nothing until the Escape key.
			log = run.Play(Script(LaterRun, new[] { "click M_Main/B_PlayStory", "wait 2", "click M_ContinueGame/Border_ContinueGame", "wait 3",
				"click M_Story/Coffer/Down", "wait 3", "click M_Story/Button_Play", "wait 1", "key Escape", "wait 3", "click M_Story/Button_Play", "wait 2" }));
			Assert.Contains("Show main window MenuStory", run.After("> click M_ContinueGame/Border_ContinueGame"));
			Assert.DoesNotContain("GamePlay", Between(log, "> click M_Story/Coffer/Down", "> key Escape"));
			Assert.Contains("Show main window GamePlay", run.After("> key Escape"));
			Assert.DoesNotContain("not found!", log);
		}
	}

	[Fact]
	public void LevelLoadCopiesTheShippedLevelAndStartsTheClock()
	{
		using (GameRun run = new GameRun())
		{
			run.Play(Script(FirstRun, storyOne, closeTips));
			string level = Path.Combine(run.UserFolder, "Players", "1", "L001.plist");
			string load = run.After("Show main window GamePlay");
			// The background is shown between the switch to GamePlay and the "Loaded level" line
			// for the copy under Players/1.
			Assert.Contains("ShowBG Background_01_January", Between(load, "Show main window GamePlay", "Loaded level " + level));
			Assert.Contains("Start showing tips 1", run.After("Loaded level " + level));
			// The clock starts only once the third tip hides, so time spent reading tips is not
			// counted.
			Assert.Contains("TimeManager time started", run.After("Start hiding tips 3"));
			Assert.Contains("<key>Borders</key>", File.ReadAllText(level));
		}
	}

	[Fact]
	public void LevelEndCountsTheResultSavesTheProfileAndGoesOnToTheNextStory()
	{
		using (GameRun run = new GameRun())
		{
			// The test's level 1 (from the plain level 2): every open cell holds piece 1 and the goal
			// is three of them, so one click on the board meets it.
			File.Copy(Path.Combine(run.dir, "Load", "Match3", "L002.plist"), Path.Combine(run.dir, "Load", "Match3", "L001.plist"), true);
			StringBuilder cells = new StringBuilder();
			for (int x = 1; x <= 20; x++)
				for (int y = 1; y <= 13; y++) cells.Append("<key>" + ((x << 8) + y) + "</key><integer>1</integer>");
			Edit(run, "Match3/L001.plist", s =>
			{
				// The Pieces dict goes in just before the tab-indented Blocks key, so the match
				// must include that tab.
				s = s.Replace("\t<key>Blocks</key>", "<key>Pieces</key><dict>" + cells + "</dict>\n\t<key>Blocks</key>");
				int first = s.IndexOf("<integer>10</integer>");
				// The first "<integer>10</integer>" (21 characters) becomes 3, and every later one
				// becomes 0.
				return s.Substring(0, first) + "<integer>3</integer>" + s.Substring(first + 21).Replace("<integer>10</integer>", "<integer>0</integer>");
			});
			// The board click is given no cell, so it lands on the board object itself; since
			// every open cell holds a 1, that is enough to explode three of them.
			string log = run.Play(Script(FirstRun, storyOne, closeTips, new[] { "click BordersAnchor/BordersEl+0(Clone)", "wait 5",
				"click M_Tips/Group01/Border_Button_Ok", "wait 6", "click M_LResult/Border_ButtonCenter", "wait 2",
				"click M_LResult/Border_ButtonCenter", "wait 3" }));
			Assert.Contains("Start showing tips 4", run.After("> click BordersAnchor/BordersEl+0(Clone)"));
			string end = run.After("End hiding tips 4");
			// The profile is saved after tip 4 hides and before the result dialog opens.
			Assert.Contains("Player PlayerX saved", Between(end, "End hiding tips 4", "Show modal window MenuLResult"));
			Assert.Contains("Show main window MenuStory", run.After("Show modal window MenuLResult"));
			Hashtable story = Story(run);
			Assert.Equal(2, story["LastLevel"]);
			Assert.True(((Hashtable)story["LevelTimes"]).ContainsKey("1"));
			// The total must exceed the level score, which only an extra amount added at the end
			// can make true.
			Assert.True((int)story["TotalScore"] > (int)story["LevelScore"], "no time bonus in the total");
		}
	}

	[Fact]
	public void GameOverWhenTheTimeRunsOutOffersTryAgainAndMainMenu()
	{
		using (GameRun run = new GameRun())
		{
			TipsOff(run);
			// Every 600 in the level becomes 5; with tips off, game over then arrives within the
			// first five-second wait.
			Edit(run, "Match3/L001.plist", s => s.Replace("<integer>600</integer>", "<integer>5</integer>"));
			string log = run.Play(Script(FirstRun, storyOne, new[] { "wait 5", "click M_GameOver/Border_Button01", "wait 12",
				"click M_GameOver/Border_Button02", "wait 2" }));
			Assert.Contains("Show modal window MenuGameOver", Between(log, "Loaded level", "> click M_GameOver/Border_Button01"));
			string retry = Between(log, "> click M_GameOver/Border_Button01", "> click M_GameOver/Border_Button02");
			Assert.Contains("Loaded level", retry);
			// The retry loads the level again and ends in a second game over, which Button02 then
			// leaves for the main menu.
			Assert.Contains("Show modal window MenuGameOver", retry.Substring(retry.IndexOf("Loaded level")));
			Assert.Contains("Show main window MenuMain", run.After("> click M_GameOver/Border_Button02"));
		}
	}

	[Fact]
	public void PauseIsRefusedDuringLoadAndTipsThenSavesResumesOrLeaves()
	{
		using (GameRun run = new GameRun())
		{
			// Take(7) drops the closing "wait 8", so Escape arrives while the level is still
			// loading, and the menu button is clicked while the tips still show.
			string log = run.Play(Script(FirstRun, storyOne.Take(7).ToArray(), new[] { "key Escape", "wait 5", "click M_Cons_Match3/Button_Menu", "wait 1" },
				closeTips, new[] { "click M_Cons_Match3/Button_Menu", "wait 2", "click M_Abort/Border_Button01", "wait 2",
				"key Escape", "wait 2", "click M_Abort/Border_Button02", "wait 2" }));
			string level = Path.Combine(run.UserFolder, "Players", "1", "L001.plist");
			// The first "> click M_Tips" line is the first Ok press of closeTips, so neither
			// earlier attempt opened the pause dialog.
			Assert.DoesNotContain("MenuAbort", log.Substring(0, log.IndexOf("> click M_Tips")));
			string pause = Between(log, "End hiding tips 3", "> click M_Abort/Border_Button01");
			Assert.Contains("Show modal window MenuAbort", pause);
			Assert.Contains("Player PlayerX saved", pause);
			Assert.Contains("Save file " + level, pause);
			// Button01 resumes the level, which shows as the clock starting again; Button02 later
			// leaves for the main menu.
			Assert.Contains("TimeManager time started", Between(log, "> click M_Abort/Border_Button01", "> key Escape"));
			Assert.Contains("Show modal window MenuAbort", Between(log, "> key Escape\n", "> click M_Abort/Border_Button02"));
			Assert.Contains("Show main window MenuMain", run.After("> click M_Abort/Border_Button02"));
			// The level snapshot written on pause holds the play time so far.
			Assert.Contains("<key>LevelPlayTime</key>", File.ReadAllText(level));
		}
	}

	[Fact]
	public void InGameHelpStopsTheClockAndClosingRestartsIt()
	{
		using (GameRun run = new GameRun())
		{
			TipsOff(run);
			string log = run.Play(Script(FirstRun, storyOne, new[] { "click M_Cons_Match3/Button_Quest", "wait 2", "click M_Help/Border_Close", "wait 2" }));
			string help = Between(log, "> click M_Cons_Match3/Button_Quest", "> click M_Help/Border_Close");
			// The help dialog and the stopped clock must both appear before Border_Close is
			// clicked.
			Assert.Contains("TimeManager time stoped", help);
			Assert.Contains("Show modal window MenuHelp", help);
			Assert.Contains("TimeManager time started", run.After("> click M_Help/Border_Close"));
		}
	}

	[Fact]
	public void TipsChainAndCloseAndAreSkippedWithShowTipsOff()
	{
		using (GameRun run = new GameRun())
		{
			string log = run.Play(Script(FirstRun, storyOne, new[] { "click M_Tips/Group01/Border_Button_Ok", "wait 2", "key Space", "wait 2",
				"click M_Cons_Match3/Button_Quest", "wait 2", "click M_Cons_Match3/Button_Menu", "wait 2", "click M_Abort/Border_Button02", "wait 2",
				"click M_Main/B_Options", "wait 2", "click M_Opt/Border_ST", "wait 1", "click M_Opt/Border_ButtonCenter", "wait 2",
				"click M_Main/B_PlayStory", "wait 2", "click M_ContinueGame/Border_ContinueGame", "wait 3" }, storyOne.Skip(4).ToArray()));
			// After leaving the level, Border_ST in Options is clicked and the level is played
			// again; Skip(4) replays storyOne from the page turn to Play.
			string chain = Between(log, "Start showing tips 1", "> click M_Cons_Match3/Button_Menu");
			// Tip 2 opens only after the Ok click and tip 3 only after Space, so each tip waits
			// for its own close.
			Assert.True(chain.IndexOf("Start showing tips 2") > chain.IndexOf("> click M_Tips"));
			Assert.True(chain.IndexOf("Start showing tips 3") > chain.IndexOf("> key Space"));
			// A click outside the last tip closes it, reaches nothing else (in-game help is refused)
			// and restarts the clock.
			string outside = chain.Substring(chain.IndexOf("> click M_Cons_Match3/Button_Quest"));
			Assert.Contains("Start hiding tips 3", outside);
			Assert.DoesNotContain("MenuHelp", outside);
			Assert.Contains("TimeManager time started", outside);
			string off = run.After("> click M_Opt/Border_ButtonCenter");
			Assert.Contains("Start showing tips 1", off);
			// With ShowTips off, tip 1 still logs its start but never reaches "End showing tips",
			// and the clock starts after it.
			Assert.DoesNotContain("End showing tips", off);
			Assert.Contains("TimeManager time started", off.Substring(off.IndexOf("Start showing tips 1")));
		}
	}

	// ---- rules, in-process ----------------------------------------------------------------

	private static PlayerProp NewProfile()
	{
		// Without the constructor, which would make a Players folder in the real user folder.
		PlayerProp.hash = new Hashtable();
		// The object has every field at its default; the tests fill it only through CheckFill and
		// the setters.
		return (PlayerProp)RuntimeHelpers.GetUninitializedObject(typeof(PlayerProp));
	}

	[Fact]
	public void ProfileGetsItsDefaultsKeepsTheBestTimeAndLevelsMapToChapters()
	{
		PlayerProp player = NewProfile();
		Hashtable story = player.CheckFill("Story");
		Assert.Equal(new object[] { 1, 0, true, 0, 0, "" },
			new[] { story["LastLevel"], story["LastLevelComplited"], story["GameLock"], story["TotalScore"], story["LevelScore"], story["Difficulty"] });
		Assert.Empty((Hashtable)story["LevelTimes"]);
		player.SetLevelTimes("Story", 3, 50f);
		player.SetLevelTimes("Story", 3, 70f);
		player.SetLevelTimes("Story", 3, 40f);
		// SetLevelTimes keeps the lowest time: 50 stays after 70, then 40 replaces it.
		Assert.Equal(40f, player.GetLevelTimes("Story")["3"]);

		ConfigStory config = (ConfigStory)RuntimeHelpers.GetUninitializedObject(typeof(ConfigStory));
		// Levels 1 and 11 map to chapter 1, 12 to chapter 2, 181 and 182 to chapter 12, and both 0
		// and 183 give 0.
		Assert.Equal(new[] { 0, 1, 1, 2, 12, 12, 0 }, new[] { 0, 1, 11, 12, 181, 182, 183 }.Select(config.EpisFromLevel).ToArray());
	}

	[Fact]
	public void ScenarioGivesTheStoryLevelFromTheProfileAndMissingEntriesFreeTheFlip()
	{
		string path = PlayerProp._path;
		PlayerProp player = NewProfile();
		// The profile saves into a fresh temporary folder instead of the real user folder; the old
		// path is restored in finally.
		PlayerProp._path = Path.Combine(Path.GetTempPath(), "story-" + Guid.NewGuid().ToString("N"));
		GlSingleton.I().ReReg("PlayerProp", player);
		GlSingleton.I().ReReg("Scenario", new Hashtable { { "Story", new Hashtable { { "1", "Match3/L001" }, { "2", "Puzzle/P002" } } } });
		LevelUtils utils = new GameObject("StoryTestsLevelUtils").AddComponent<LevelUtils>();
		try
		{
			player.SetLastLevel("Story", 2);
			// Unity runs a coroutine up to its first yield inside StartCoroutine, so the
			// GlSingleton entries are already set when the asserts run.
			utils.StartCoroutine(utils.LevelFromScenario("Story"));
			Assert.Equal(2, GlSingleton.I().GetInt("LevelNumber"));
			Assert.Equal("Story", GlSingleton.I().GetString("GameType"));
			// The folder part of "Puzzle/P002" is cut off, leaving only the file name.
			Assert.Equal("P002", GlSingleton.I().GetString("LevelFileName"));
			Assert.Equal(1, GlSingleton.I().GetInt("CurrentGamePlay"));
			Assert.True(GlSingleton.I().GetBoolean("BackOnLoad"));

			player.SetLastLevel("Story", 3);
			utils.StartCoroutine(utils.LevelFromScenario("Story"));
			// Level 3 has no Scenario entry, so BackOnLoad is cleared.
			Assert.False(GlSingleton.I().GetBoolean("BackOnLoad"));
		}
		finally
		{
			utils.OnApplicationQuit();
			UnityEngine.Object.DestroyImmediate(utils.gameObject);
			PlayerProp._path = path;
		}
	}
}
