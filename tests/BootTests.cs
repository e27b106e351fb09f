/*
 * Starts the host with short scripts and checks boot logging, the copy of Config.plist into the
 * user folder, the two ways through the intro, and the first-run name dialog that writes the
 * profile.
 */
using System.IO;
using System.Linq;
using Xunit;

// Boot, intro and first-run name, through the host.
public class BootTests
{
	[Fact]
	public void BootLoadsTheScenesAndDataAndCopiesTheConfig()
	{
		using (GameRun run = new GameRun())
		{
			// With only a wait, the script runs out and the host closes on its own, so the whole
			// boot is logged before "Application closed".
			string log = run.Play("wait 8");
			Assert.Contains("Scene MenuSM3 loaded", log);
			Assert.Contains("Scene GamePlay loaded", log);
			Assert.Contains("Loaded scenario: ./Load/Scenario.plist", log);
			Assert.Contains("Loaded tips: ./Load/Tips.plist", log);
			Assert.Contains("Copy ./Load/Config.plist to ", log);
			Assert.DoesNotContain("Error:", log);
			// The config must exist in the user folder, not only be named in the log.
			Assert.True(File.Exists(Path.Combine(run.UserFolder, "Config.plist")));
			Assert.Contains("Application closed", log);
		}
	}

	[Fact]
	public void IntroIsSkippedByItsButtonOnceAndAdvancedByClicksAndSpace()
	{
		using (GameRun run = new GameRun())
		{
			// The skip button is clicked before Escape. The asserts show that the animation never
			// reaches its end and that Escape leads to the name dialog.
			string log = run.Play("wait 8", "click IntroAnchor/Button_Skip", "key Escape", "wait 8");
			Assert.DoesNotContain("End intro program animation", log);
			// Buttons are marked busy between the skip click and Escape.
			Assert.Contains("ButtonsBusy set True", GameRun.Between(log, "> click IntroAnchor/Button_Skip", "> key Escape"));
			// Menu music must start exactly once, even though both the skip button and Escape were
			// used.
			Assert.Single(log.Split('\n'), l => l.Contains("'MenuMusic' started"));
			Assert.Contains("Show modal window MenuNewPl", run.After("> key Escape"));
		}
		using (GameRun run = new GameRun())
		{
			// A 36-second wait, one click on the intro plane, then 13 rounds of Space with a wait,
			// which is enough to reach the end of the animation.
			string[] script = new[] { "wait 36", "click IntroAnchor/IntroClickPlane", "wait 5" }
				.Concat(Enumerable.Repeat(new[] { "key Space", "wait 5" }, 13).SelectMany(x => x)).ToArray();
			string log = run.Play(script);
			Assert.Contains("End intro program animation", log);
			Assert.Contains("Show modal window MenuNewPl", run.After("End intro program animation"));
		}
	}

	[Fact]
	public void FirstRunNameDialogCreatesTheProfileAndRefusesABlankName()
	{
		using (GameRun run = new GameRun())
		{
			// The seven Backspaces clear the name field, so the first OK is pressed with a blank
			// name before "Anna" is typed.
			string log = run.Play("wait 10", "key Escape", "wait 8",
				"key Backspace", "key Backspace", "key Backspace", "key Backspace", "key Backspace", "key Backspace", "key Backspace",
				"wait 1", "click M_NewPl/Border_ButtonCenter", "wait 2", "type Anna", "wait 1", "click M_NewPl/Border_ButtonCenter", "wait 3");
			// Up to the typing there is no "Player: " line, so the blank OK created nothing.
			Assert.DoesNotContain("Player: ", run.output.Substring(0, run.output.IndexOf("> type Anna")));
			Assert.Contains("Player: Anna created", log);
			Assert.Contains("Active player Anna profile loaded", log);
			string players = Path.Combine(run.UserFolder, "Players");
			// The expected profile file for Anna in slot 1, plus a folder named 1 beside it.
			Assert.True(File.Exists(Path.Combine(players, "_1_0041006E006E0061.plist")));
			Assert.True(Directory.Exists(Path.Combine(players, "1")));
			Assert.Contains("Player Anna saved", log);
		}
	}
}
