/*
 * Main-menu screens are driven through the host by scripts that usually start with FirstRun,
 * leaving the profile "PlayerX" in slot 1. The asserts read the log text and the Config.plist and
 * profile plists left in the user folder. The profile file names asserted here put a leading
 * underscore on the active player's slot; for example, after switching to Bob, PlayerX's file is
 * "1_…" and Bob's is "_2_…". ScoredProfile boots once and then writes a profile directly, so those
 * tests use LaterRun, because the profile already exists. Count, Players and Profile are small
 * helpers for counting log lines and building paths.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static GameRun;

// The main-menu jobs, through the host.
public class MainMenuTests
{
	// From the main menu: a second profile "Bob" in slot 2 through the profiles screen; it becomes active.
	private static readonly string[] bob = { "click M_Main/B_Profiles", "wait 1", "click M_Prof/Border_Player02", "wait 1", "type Bob", "wait 1", "click M_ProfN/Border_ButtonCenter01", "wait 2" };

	/// <summary>
	/// Regex.Escape makes the text match literally, so this counts its occurrences anywhere in the
	/// log, for example every "Save config: " in the run.
	/// </summary>
	private static int Count(string log, string text)
	{
		return Regex.Matches(log, Regex.Escape(text)).Count;
	}

	private static string Players(GameRun run)
	{
		return Path.Combine(run.UserFolder, "Players");
	}

	/// <summary>
	/// Gives the name part of a profile file through the game's own PlayerProp.NameToFile; callers
	/// add the slot prefix such as "_1_" or "2_".
	/// </summary>
	private static string Profile(string name)
	{
		return PlayerProp.NameToFile(name) + ".plist";
	}

	/// <summary>Boots once for the user folder, then puts in profile "Anna" with scores and two collected characters (only play earns them).</summary>
	private static void ScoredProfile(GameRun run)
	{
		// The first boot only creates the user folder; UserFolder needs exactly one company folder
		// holding exactly one folder.
		run.Play("wait 1");
		Hashtable stump = new Hashtable { { "0", true }, { "4", true } };
		Hashtable story = new Hashtable { { "TotalScore", 1500 }, { "StumpTable", stump } };
		Hashtable profile = new Hashtable { { "Arcade", new Hashtable { { "TotalScore", 700 } } }, { "Story", story } };
		// Saved as the active slot-1 profile, so the next run loads Anna without the name dialog.
		// SavePlistToFile reports success with an empty string.
		Assert.Equal(string.Empty, PListSerializer.SavePlistToFile(Path.Combine(Players(run), "_1_" + Profile("Anna")), profile));
	}

	[Fact]
	public void OptionsSetVolumesAndTogglesAndDoneSaves()
	{
		using (GameRun run = new GameRun())
		{
			// Each arrow click and drag changes one volume. The drags go past the ends of the
			// sliders, -100 and 1000, and the log shows the volumes at 0 and 1.
			string log = run.Play(Script(FirstRun, new[] { "click M_Main/B_Options", "wait 1",
				"click M_Opt/Border_ArrowSV", "drag M_Opt/Border_SV -100 0", "click M_Opt/Border_ArrowMV", "drag M_Opt/Border_MV 1000 0",
				"click M_Opt/Border_FS", "wait 1", "click M_Opt/Border_CC", "click M_Opt/Border_ST", "click M_Opt/Border_ButtonCenter", "wait 1",
				"click M_Main/B_Options", "wait 1", "key Return", "wait 1", "click M_Main/B_Options", "wait 1", "key Escape", "wait 1" }));
			Assert.Contains("SndEffect set to 0.5", log);
			// The newline keeps this from matching the earlier "0.5" line.
			Assert.Contains("SndEffect set to 0\n", log);
			Assert.Contains("SndMusic set to 0.5", log);
			Assert.Contains("SndMusic set to 1\n", log);
			Assert.Contains("Save config: ", run.After("> click M_Opt/Border_ButtonCenter"));
			// Counts config saves in the whole output, not only those made from the options
			// screen.
			Assert.Equal(4, Count(log, "Save config: "));
			Hashtable cfg = Plist(Path.Combine(run.UserFolder, "Config.plist"));
			Assert.Equal(0f, cfg["SndEffect"]);
			Assert.Equal(1f, cfg["SndMusic"]);
			Assert.Equal(false, cfg["FullScreen"]);
			Assert.Equal(true, cfg["CustomCursor"]);
			Assert.Equal(false, cfg["ShowTips"]);
		}
	}

	[Fact]
	public void HelpPagesTurnBothWaysAndClose()
	{
		using (GameRun run = new GameRun())
		{
			string log = run.Play(Script(FirstRun, new[] { "click M_Main/B_Help", "wait 1", "click M_Help/Border_ArrowNext", "click M_Help/Border_ArrowPrev",
				"click M_Help/Border_ArrowPrev", "key RightArrow", "key LeftArrow", "click M_Help/Border_Close", "wait 1",
				"click M_Main/B_Help", "wait 1", "key Escape", "wait 1", "click M_Main/B_Options", "wait 1" }));
			// Help is shown twice, closed once by its button and once by Escape; options opening
			// afterwards shows that the main menu is usable again.
			Assert.Equal(2, Count(log, "Show modal window MenuHelp"));
			Assert.Contains("Show modal window MenuOpt", log);
		}
	}

	[Fact]
	public void ScoresFillTheHallOfFameFromTheActivePlayer()
	{
		using (GameRun run = new GameRun())
		{
			ScoredProfile(run);
			string log = run.Play(Script(LaterRun, new[] { "click M_Main/B_Score", "wait 1", "click M_Scor/Border_ButtonCenter", "wait 1" }));
			Assert.Contains("Show modal window MenuScor", log);
			// Opening the scores screen writes the active player's totals into the config's hall
			// of fame, one entry per mode.
			Hashtable hall = (Hashtable)Plist(Path.Combine(run.UserFolder, "Config.plist"))["HallOfFame"];
			Assert.Equal(2, hall.Count);
			// Entry "1" has type "1" with the story score 1500, and entry "2" has type "2" with
			// the arcade score 700.
			Assert.Equal(new object[] { "Anna", "1", 1500 }, new[] { "Name", "Type", "Score" }.Select(k => ((Hashtable)hall["1"])[k]));
			Assert.Equal(new object[] { "Anna", "2", 700 }, new[] { "Name", "Type", "Score" }.Select(k => ((Hashtable)hall["2"])[k]));
		}
	}

	[Fact]
	public void ProfilesSwitchByClickAndKeys()
	{
		using (GameRun run = new GameRun())
		{
			run.Play(Script(FirstRun, bob, new[] { "click M_Main/B_Profiles", "wait 1", "click M_Prof/Border_Player01", "wait 1", "click M_Prof/Border_Player01", "wait 1",
				"key DownArrow", "key DownArrow", "key UpArrow", "key Return", "wait 1" }));
			string sw = run.After("> click M_Prof/Border_Player01");
			// The log must follow exactly this order. Clicking the player who is already active
			// logs nothing. The second DownArrow, on the last player, also logs nothing. Each
			// switch saves the old player before loading the new one.
			Assert.Matches("^> click M_Prof/Border_Player01\nPlayer Bob saved\nActive player PlayerX profile loaded\n> wait 1\n> click M_Prof/Border_Player01\n> wait 1\n"
				+ "> key DownArrow\nPlayer PlayerX saved\nActive player Bob profile loaded\n> key DownArrow\n> key UpArrow\nPlayer Bob saved\nActive player PlayerX profile loaded\n", sw);
			Assert.True(File.Exists(Path.Combine(Players(run), "_1_" + Profile("PlayerX"))));
			Assert.True(File.Exists(Path.Combine(Players(run), "2_" + Profile("Bob"))));
		}
	}

	[Fact]
	public void NewProfileRefusesDuplicateAndBlankNamesAndCancels()
	{
		using (GameRun run = new GameRun())
		{
			string log = run.Play(Script(FirstRun, new[] { "click M_Main/B_Profiles", "wait 1", "click M_Prof/Border_Player02", "wait 1",
				"type PlayerX", "click M_ProfN/Border_ButtonCenter01", "wait 1" }, Enumerable.Repeat("key Backspace", 7).ToArray(),
				new[] { "click M_ProfN/Border_ButtonCenter01", "wait 1", "type Bob", "click M_ProfN/Border_ButtonCenter01", "wait 2",
				"click M_Main/B_Profiles", "wait 1", "click M_Prof/Border_Player03", "wait 1", "type Zed", "click M_ProfN/Border_Cancel", "wait 1" }));
			// Typing the name PlayerX, which already exists, and then the blank name after seven
			// Backspaces must neither show a window nor create a profile.
			Assert.DoesNotMatch("Show|created", Between(run.output, "> type PlayerX", "> type Bob"));
			Assert.Contains("Player: Bob created", log);
			Assert.Contains("Active player Bob profile loaded", log);
			Assert.Contains("Show modal window MenuProf\n", run.After("> click M_ProfN/Border_Cancel"));
			// The files are sorted without their leading underscore; Bob, the new active player,
			// now holds the underscore.
			Assert.Equal(new[] { "1_" + Profile("PlayerX"), "_2_" + Profile("Bob") }, Directory.GetFiles(Players(run)).Select(Path.GetFileName).OrderBy(f => f.TrimStart('_')));
		}
	}

	[Fact]
	public void DeleteProfileActivatesTheNeighbourAndTheLastOpensTheNameDialog()
	{
		using (GameRun run = new GameRun())
		{
			string log = run.Play(Script(FirstRun, bob, new[] { "click M_Main/B_Profiles", "wait 1",
				"click M_Prof/Border_ButtonCenter01", "wait 1", "click M_ProfD/Border_ButtonCenter", "wait 1",
				"click M_Prof/Border_ButtonCenter01", "wait 1", "key Escape", "wait 1",
				"click M_Prof/Border_ButtonCenter01", "wait 1", "click M_ProfD/Border_ButtonCenter01", "wait 2",
				"click M_Prof/Border_ButtonCenter01", "wait 1", "key Delete", "wait 3", "type Y", "wait 1", "click M_NewPl/Border_ButtonCenter", "wait 3" }));
			// Neither ProfD/Border_ButtonCenter nor Escape deletes anything; only
			// ProfD/Border_ButtonCenter01 does.
			Assert.DoesNotContain("destroyed", Between(run.output, "> click M_Prof/Border_ButtonCenter01", "> click M_ProfD/Border_ButtonCenter01"));
			Assert.Contains("Player Bob destroyed\nActive player PlayerX profile loaded", log);
			// Deleting the last profile with the Delete key opens the name dialog, where typing
			// "Y" gives "PlayerY".
			Assert.Contains("Show modal window MenuNewPl", run.After("Player PlayerX destroyed"));
			Assert.Contains("Player: PlayerY created", log);
			// Ordinal order puts the folder "1" before the file with the underscore, and both
			// deleted profiles' files are gone.
			Assert.Equal(new[] { "1", "_1_" + Profile("PlayerY") }, Directory.GetFileSystemEntries(Players(run)).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
		}
	}

	[Fact]
	public void QuitYesSavesAndEndsNoAndEscapeReturn()
	{
		using (GameRun run = new GameRun())
		{
			string log = run.Play(Script(FirstRun, new[] { "click M_Main/B_Quit", "wait 1", "click M_Quit/Border_ButtonCenter", "wait 1",
				"key Escape", "wait 1", "key Escape", "wait 1", "key Escape", "wait 1", "click M_Quit/Border_ButtonCenter01", "wait 3", "click M_Main/B_Options" }));
			// Quit opens three times: from the button and twice from Escape, with Escape and
			// Border_ButtonCenter each closing it again.
			Assert.Equal(3, Count(log, "Show modal window MenuQuit"));
			// The "$" makes closing the application the end of all output, so the final Options
			// click never runs.
			Assert.Matches("Save config: .*\nPlayer PlayerX saved\nApplication closed\n$", run.After("> click M_Quit/Border_ButtonCenter01"));
			Assert.True(File.Exists(Path.Combine(Players(run), "_1_" + Profile("PlayerX"))));
		}
	}

	[Fact]
	public void StumpShowsAndClosesByButtonAndEscape()
	{
		using (GameRun run = new GameRun())
		{
			ScoredProfile(run);
			string log = run.Play(Script(LaterRun, new[] { "click M_Main/B_Stump", "wait 4", "click Background_14_Stump/Border_Close", "wait 3",
				"click M_Main/B_Stump", "wait 4", "key Escape", "wait 3", "click M_Main/B_Options", "wait 1" }));
			// Equal counts of show and hide mean the stump screen closed both times.
			Assert.Equal(2, Count(log, "ShowBG Background_14_Stump"));
			Assert.Equal(2, Count(log, "HideBG Background_14_Stump"));
			// Escape on the stump screen closes it instead of opening the quit dialog.
			Assert.DoesNotContain("MenuQuit", log);
			Assert.Contains("Show modal window MenuOpt", log);
		}
	}

	[Fact]
	public void MoreGamesOpenUrlsAndThePartnerButtonOpensItsUrlAndQuits()
	{
		using (GameRun run = new GameRun())
		{
			// Replaces the whole settings file, so only these keys are set; only the first
			// more-games URL is given.
			PListSerializer.SavePlistToFile(Path.Combine(run.dir, "Load", "Settings.plist"), new Hashtable { { "Debug", true }, { "MoreGames", true },
				{ "MoreGamesUrl01", "http://example.com/one" }, { "Zenrivo", true }, { "ZenrivoUrl", "http://example.com/partner" } });
			string log = run.Play(Script(FirstRun, new[] { "click M_MainAdd/Button_MoreGames", "wait 1", "click M_MainAddTable/Button_SM1", "click M_MainAddTable/Button_SM2",
				"click M_MainAddTable/Border_Close", "wait 1", "click M_MainAdd/Button_MoreGames", "wait 1", "key Escape", "wait 1",
				"click M_Main_ixviRen/Button_ixviRen", "wait 3", "click M_Main/B_Options" }));
			Assert.Equal(2, Count(log, "Show modal window MenuMainAddTable"));
			// The URL opens right after the click, with no other log line in between.
			Assert.StartsWith("> click M_MainAddTable/Button_SM1\nApplication.OpenURL(http://example.com/one)\n", run.After("> click M_MainAddTable/Button_SM1"));
			// Only one open of the first URL, so the SM2 button does not open it.
			Assert.Equal(1, Count(log, "Application.OpenURL(http://example.com/one)"));
			// The partner button logs one line before opening its URL, and the application closes
			// after that.
			Assert.Matches("^> click M_Main_ixviRen/Button_ixviRen\n.*\nApplication.OpenURL\\(http://example.com/partner\\)\n(.*\n)*Application closed\n$", run.After("> click M_Main_ixviRen"));
		}
	}

	[Fact]
	public void VersionTextOpensTheOutroOnlyForABuildEndingInO()
	{
		string[] click = { "click MenuMain/Text_Version", "wait 2" };
		using (GameRun run = new GameRun())
		{
			run.Play(Script(FirstRun, click));
			// With the shipped build text, clicking the version shows nothing at all.
			Assert.DoesNotContain("Show", run.After("> click MenuMain/Text_Version"));
		}
		using (GameRun run = new GameRun())
		{
			// The settings file is replaced with only Debug and a build ending in "o".
			PListSerializer.SavePlistToFile(Path.Combine(run.dir, "Load", "Settings.plist"), new Hashtable { { "Debug", true }, { "Build", "v 1.99o" } });
			run.Play(Script(FirstRun, click));
			Assert.Contains("Show main window StateOutro2", run.After("> click MenuMain/Text_Version"));
		}
	}
}
