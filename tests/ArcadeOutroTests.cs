/*
 * Each test drives the built host through scripted input, writing profile, level and scenario
 * plists between runs so that a later run starts from a chosen state. It then checks the host's
 * log and the plists the game saves. Profile plants the save file, and Saved reads one mode back
 * from it. OneClickLevel swaps in a one-click arcade level. The arcade test covers unlocking, the
 * map and table screens, a won level and the saved castle and time. The outro test starts the
 * outro from the version text and from the last story level, then checks that story progress is
 * reset.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static GameRun;

// Arcade and outro, through the host. Later runs of a test start
// from a profile the test writes; the arcade plays a test level whose one goal (one piece) falls
// to the first click on the board.
public class ArcadeOutroTests
{
	/// <summary>
	/// Writes a profile plist with the given Story and Arcade dict bodies to a fixed file under
	/// Players and returns its path. The host then loads it as the existing player, and asserts can
	/// read back what the game saved there.
	/// </summary>
	private static string Profile(GameRun run, string story, string arcade)
	{
		string file = Path.Combine(run.UserFolder, "Players", "_1_0050006C00610079006500720058.plist");
		File.WriteAllText(file, "<plist version=\"1.0\"><dict><key>Story</key><dict>" + story + "</dict><key>Arcade</key><dict>" + arcade + "</dict></dict></plist>");
		return file;
	}

	/// <summary>
	/// Loads the file the game's way and returns one mode dict, "Story" or "Arcade"; it fails
	/// inside Plist if the file does not load.
	/// </summary>
	private static Hashtable Saved(string file, string mode)
	{
		return (Hashtable)Plist(file)[mode];
	}

	/// <summary>
	/// Turns "level=seconds" pairs separated by spaces into a LevelTimes dict of reals; for example
	/// "23=70" becomes a key 23 with a real 70.
	/// </summary>
	private static string Times(string levels)
	{
		return "<key>LevelTimes</key><dict>" + string.Concat(levels.Split(' ').Select(l => l.Split('=')).Select(p => "<key>" + p[0] + "</key><real>" + p[1] + "</real>")) + "</dict>";
	}

	/// <summary>
	/// Both files are written whole, so the scenario keeps only this one arcade entry. The level
	/// keeps only piece 1 on and needs one of it collapsed.
	/// </summary>
	private static void OneClickLevel(GameRun run, string arcade)
	{
		string load = Path.Combine(run.dir, "Load");
		// The border keys are x*256+14 for x from 1 to 20, all set to -3; x=1 gives 270 and x=20
		// gives 5134.
		File.WriteAllText(Path.Combine(load, "Match3", "T001.plist"), "<plist version=\"1.0\"><dict><key>Background</key><string>Background_01_January</string>"
			+ "<key>LevelTime</key><integer>600</integer><key>Borders</key><dict>" + string.Concat(Enumerable.Range(1, 20).Select(x => "<key>" + (x * 256 + 14) + "</key><integer>-3</integer>"))
			+ "</dict><key>Blocks</key><dict><key>2562</key><integer>301</integer></dict><key>PiecesOn</key><dict>" + string.Concat(Enumerable.Range(1, 9).Select(p => "<key>" + p + "</key><" + (p == 1).ToString().ToLower() + "/>"))
			+ "</dict><key>PiecesCollapseRequired</key><dict><key>1</key><integer>1</integer></dict><key>BlocksRequired</key><false/></dict></plist>");
		// Maps the given arcade key to Match3/T001, so opening that arcade level loads the test
		// level.
		File.WriteAllText(Path.Combine(load, "Scenario.plist"), "<plist version=\"1.0\"><dict><key>Arcade</key><dict><key>" + arcade + "</key><string>Match3/T001</string></dict></dict></plist>");
	}

	[Fact]
	public void ArcadeIsLockedUntilStoryLevel11ThenItsMapAndTablePlayAndAwardACastle()
	{
		using (GameRun run = new GameRun())
		{
			string log = run.Play(FirstRun.Concat(new[] { "move M_Main/B_PlayArcade", "wait 1", "click M_Main/B_PlayArcade", "wait 2", "move M_Main/B_Options",
				"key LeftControl+LeftAlt+Backspace", "wait 2", "click M_Main/B_PlayArcade", "wait 2" }).ToArray());
			// The slice ends at the cheat toggle, so the arcade map must not show before cheats
			// are on.
			Assert.DoesNotContain("Show main window MenuArcadeM", log.Substring(0, log.IndexOf("Cheats enabled")));
			Assert.Contains("Show main window MenuArcadeM", run.After("Cheats enabled"));

			// The shipped story level 11, the hidden-object card: tip 15, the card, tip 121, then tip 118.
			string file = Profile(run, "<key>LastLevel</key><integer>11</integer><key>Difficulty</key><string>Action</string>", "");
			// From the story's continue button, the Return presses close tips and the card click
			// plays the hidden-object level, leading to tip 118.
			log = run.Play(LaterRun.Concat(new[] { "click M_Main/B_PlayStory", "wait 2", "click M_ContinueGame/Border_ContinueGame", "wait 8", "key Return",
				"wait 14", "key Return", "wait 2", "move All_Right/CardRight", "wait 1", "click All_Right/CardRight", "wait 20", "key Return", "wait 8" }).ToArray());
			Assert.Contains("Start showing tips 118", log);
			// Finishing story level 11 must save the arcade as unlocked.
			Assert.Equal(false, Saved(file, "Arcade")["GameLock"]);

			OneClickLevel(run, "23");

			// Seeds arcade castle 1 and a 70-second time for level 23, which is above the bound
			// checked later.
			Profile(run, "", "<key>LastLevel</key><integer>3</integer><key>GameLock</key><false/><key>Castles</key><dict><key>1</key><true/></dict>" + Times("22=30 23=70 24=30 25=30 26=30 27=30 28=30"));
			log = run.Play(LaterRun.Concat(new[] { "click M_Main/B_PlayArcade", "wait 2", "click M_ArcadeM/Border_Next", "wait 2", "click M_Arcade/Border_Back",
				"wait 2", "click M_ArcadeM/Border_Next", "wait 2", "click M_Arcade/Level_M1_L02", "click M_Arcade/Button_Spring", "click M_Arcade/Level_M1_L02",
				"click M_Arcade/Button_Winter", "click M_Arcade/Level_M1_L05", "click M_Arcade/Border_Play", "wait 7", "click BordersAnchor/BordersEl+0(Clone)",
				"wait 8", "click M_LResult/Border_ButtonCenter", "wait 2", "click M_LResult/Border_ButtonCenter", "wait 3", "click M_ArcadeM/Border_Back", "wait 3" }).ToArray());
			Assert.Contains("ShowBG Background_ArcadeM", log);
			// Border_Back on the table screen goes back to the map screen, not to the main menu.
			Assert.Contains("Show main window MenuArcadeM", run.After("> click M_Arcade/Border_Back"));
			// The T001 file in the log after Play shows that the chosen table level was mapped to
			// arcade key 23.
			Assert.Contains("T001.plist", run.After("> click M_Arcade/Border_Play"));
			Assert.Contains("Show modal window MenuLResult", log);
			Assert.Contains("DoCastleEnabled is True", run.After("> click M_LResult/Border_ButtonCenter"));
			Assert.Contains("Show main window MenuArcadeM", run.After("DoCastleEnabled"));
			Assert.Contains("Show main window MenuMain", run.After("> click M_ArcadeM/Border_Back"));
			Hashtable arcade = Saved(file, "Arcade");
			Assert.Equal(true, ((Hashtable)arcade["Castles"])["4"]);
			// The seeded 70 must have been replaced by the time of the won run, under 40, while
			// LastLevel stays at its seeded 3.
			Assert.True((float)((Hashtable)arcade["LevelTimes"])["23"] < 40);
			Assert.Equal(3, arcade["LastLevel"]);
		}
	}

	[Fact]
	public void OutroPlaysAtStoryLevel182OrFromTheVersionTextAndReturnsToTheMenu()
	{
		using (GameRun run = new GameRun())
		{
			string settings = Path.Combine(run.dir, "Load", "Settings.plist");
			// Appends "o" to the Build string, for example "v 1.99" becomes "v 1.99o", which makes
			// the version text open the outro.
			File.WriteAllText(settings, Regex.Replace(File.ReadAllText(settings), "(<key>Build</key>\\s*<string>[^<]*)", "${1}o"));
			string log = run.Play(FirstRun.Concat(new[] { "click MenuMain/Text_Version", "wait 25", "click M_Tips/Group01/Border_Button_Ok", "wait 3" }).ToArray());
			Assert.Contains("Show main window StateOutro2", run.After("> click MenuMain/Text_Version"));
			Assert.Contains("Start showing tips 123", log);
			Assert.Contains("Show main window MenuMain", run.After("Start hiding tips 123"));

			// Starts the story at level 182 with a score, so continuing plays the outro, and the
			// asserts can then show that the score was cleared.
			string file = Profile(run, "<key>LastLevel</key><integer>182</integer><key>Difficulty</key><string>Action</string><key>TotalScore</key><integer>500</integer>", "");
			// Five more Return presses with waits step through the outro before tip 123 is closed.
			log = run.Play(LaterRun.Concat(new[] { "click M_Main/B_PlayStory", "wait 2", "click M_ContinueGame/Border_ContinueGame", "wait 10",
				"key Return", "wait 12" }).Concat(Enumerable.Repeat(new[] { "key Return", "wait 3" }, 5).SelectMany(x => x))
				.Concat(new[] { "wait 22", "click M_Tips/Group01/Border_Button_Ok", "wait 3" }).ToArray());
			// The trailing newline keeps "OutroGo 1" from being matched inside "OutroGo 10" to
			// "OutroGo 17".
			for (int i = 1; i <= 17; i++) Assert.Contains("OutroGo " + i + "\n", log);
			Assert.Contains("Show main window StateOutro2", run.After("OutroGo 16"));
			Assert.Contains("Show main window MenuMain", run.After("Start hiding tips 123"));
			// After the outro, the saved story is back at level 1 with no score and an empty
			// difficulty.
			Hashtable story = Saved(file, "Story");
			Assert.Equal(1, story["LastLevel"]);
			Assert.Equal(0, story["TotalScore"]);
			Assert.Equal(string.Empty, story["Difficulty"]);
		}
	}
}
