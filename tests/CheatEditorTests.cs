using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameRun;

// Cheat mode and level editor, through the host; then the scenario
// lookups and the empty-name checks they rest on, in-process.
[Collection("game")]
public class CheatEditorTests
{
	static readonly string[] story = { "click M_Main/B_PlayStory", "wait 2", "click M_SelectDifficulty/Border_Play", "wait 4", "click MenuStory/ClickPlane", "wait 2" };



	[Fact]
	public void CheatModeUnlocksArcadeAndStoryLevelsStepsLevelsAndTakesAScreenshot()
	{
		using (GameRun run = new GameRun())
		{
			string log = run.Play(Script(FirstRun, new[] { "key LeftControl+LeftAlt+Backspace", "wait 2" }, story, new[] {
				"key PageDown", "wait 2", "key End", "wait 2", "key Home", "wait 2", "key PageDown", "wait 2",
				"click M_Story/Button_Play", "wait 3", "key PageUp", "wait 3", "key F12", "wait 1",
				"key LeftControl+LeftAlt+Backspace", "wait 2" }));
			Assert.Contains("Cheats enabled", log);
			// End goes to the next chapter's first level (12), Home back to level 1, PageDown to 2.
			Assert.Contains("ShowBG Background_02_February", Between(log, "> key End", "> key Home"));
			Assert.Contains("/Players/1/L002.plist", Between(log, "> click M_Story/Button_Play", "> key PageUp"));
			Assert.Contains("/Players/1/L001.plist", Between(log, "> key PageUp", "> key F12"));
			byte[] shot = File.ReadAllBytes(Directory.GetFiles(run.dir, "shot*.png").Single());
			Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, shot.Take(4));
			Assert.Contains("Cheats disabled", run.After("> key F12"));
		}
		using (GameRun run = new GameRun())
		{
			// Arcade level 2 is Match3/L002, so its play shows which level was taken.
			string log = run.Play(Script(FirstRun, new[] { "click M_Main/B_PlayArcade", "wait 2",
				"key LeftControl+LeftAlt+Backspace", "wait 2", "click M_Main/B_PlayArcade", "wait 2", "click M_ArcadeM/Border_Next", "wait 2",
				"click M_Arcade/Level_M1_L02", "wait 1", "click M_Arcade/Border_Play", "wait 3" }));
			Assert.DoesNotContain("MenuArcade", Between(log, "> click M_Main/B_PlayArcade", "Cheats enabled"));
			Assert.Contains("Show main window MenuArcadeM", run.After("Cheats enabled"));
			Assert.Contains("/Players/1/L002.plist", run.After("> click M_Arcade/Border_Play"));
		}
	}

	[Fact]
	public void EditorPaintsSavesLoadsBackAndDeletesLevelsAndAsksBeforeLosingChanges()
	{
		using (GameRun run = new GameRun())
		{
			string log = run.Play(Script(FirstRun, story, new[] { "click M_Story/Button_Play", "wait 3",
				"key LeftControl+LeftAlt+BackQuote", "wait 2", "gui Load...", "wait 1", "guitext L002", "gui OK", "wait 3",
				"gui Pieces", "wait 2.5", "click GameScale/PiecesPanelAnchor/PiecesEl+2(Clone)", "wait 1", "scroll 1", "wait 1",
				"drag GameScale/BrushAnchor/PiecesEl+1(Clone) -300 0", "wait 1",
				"gui Borders", "wait 2.5", "click GameScale/BordersPanelAnchor/BordersEl-7(Clone)", "wait 1",
				"drag GameScale/BrushAnchor/BordersEl-7(Clone) -300 0", "wait 1",
				"gui Blocks", "wait 2.5", "click GameScale/BlocksPanelAnchor/BlocksEl+392(Clone)", "wait 1",
				"drag GameScale/BrushAnchor/BlocksEl+392(Clone) 0 0", "wait 1",
				"drag GameScale/BlocksPanelAnchor/BlocksEl+392(Clone) 0 -1500", "click GameScale/BlocksPanelAnchor/BlocksEl+1(Clone)", "wait 1",
				"drag GameScale/BrushAnchor/BlocksEl+1(Clone) 0 -300", "wait 1",
				"gui Time", "guitext 321", "gui Magic", "guitext 3",
				"gui File", "gui Save", "wait 2", "gui Save As...", "guitext Gone", "gui OK", "wait 2",
				"gui Reset Level", "gui Reset Level", "wait 3",
				"gui File", "gui Save As...", "guitext Copy", "gui OK", "wait 2", "gui Delete...", "guitext Gone", "gui OK", "wait 1",
				"gui Save As...", "guitext", "gui OK", "wait 1", "gui OK",
				"gui New", "gui Cancel", "gui Exit", "gui OK", "wait 2" }));
			Assert.Contains("Edit mode enabled", log);
			string dir = Path.Combine(run.dir, "Load", "Match3");
			Assert.Contains("Save file ./Load/Match3/L002.plist", log);
			Assert.Contains("Deleted file ./Load/Match3/Gone.plist", run.After("Save file ./Load/Match3/Gone.plist"));
			Assert.False(File.Exists(Path.Combine(dir, "Gone.plist")));
			// Reset Level loads the saved level back the game's way; Copy is saved from what came back.
			Assert.Contains("Loaded level ", Between(log, "> gui Reset Level", "Save file ./Load/Match3/Copy.plist"));
			Hashtable saved = Plist(Path.Combine(dir, "L002.plist")), copy = Plist(Path.Combine(dir, "Copy.plist"));
			foreach (string layer in new[] { "Pieces", "Blocks", "Borders" })
				Assert.Equal(((Hashtable)saved[layer]).Cast<DictionaryEntry>().OrderBy(e => e.Key), ((Hashtable)copy[layer]).Cast<DictionaryEntry>().OrderBy(e => e.Key));
			// The wheel stepped the brush taken as 2 to the next weight of the palette's order, 1.
			Assert.Equal(5, ((Hashtable)saved["Pieces"]).Values.Cast<int>().Count(w => w == 1));
			Assert.Equal(5, ((Hashtable)saved["Borders"]).Values.Cast<int>().Count(w => w == -7));
			Assert.Contains(392, ((Hashtable)saved["Blocks"]).Values.Cast<int>());
			// Dragged far down, the Blocks palette stops with its upper end, the plain blocks, in view.
			Assert.Contains(1, ((Hashtable)saved["Blocks"]).Values.Cast<int>());
			Assert.Equal(321, copy["LevelTime"]);
			Assert.Equal(3, ((Hashtable)copy["MagicTable"])["Person0"]);
			string refused = run.After("> guitext\n");
			Assert.Contains("GUI: File NOT saved because filename is empty!", refused);
			Assert.DoesNotContain("Save file ./Load/Match3/", refused);
			Assert.Contains("GUI: Make new Level. All unsaved changes will be lost!", Between(log, "> gui New", "> gui Exit"));
			Assert.Contains("GUI: All unsaved changes will be lost!", run.After("> gui Exit"));
			Assert.Contains("Application closed", run.After("> gui Exit"));
		}
		using (GameRun run = new GameRun())
		{
			// Cancel on a second Load puts back L002 (artifact 302), the level the first Load took,
			// not story level 1 (301) from before it; the level is saved on quit.
			run.Play(Script(FirstRun, story, new[] { "click M_Story/Button_Play", "wait 3", "key LeftControl+LeftAlt+BackQuote", "wait 2",
				"gui Load...", "wait 1", "guitext L002", "gui OK", "wait 3", "gui Load...", "wait 1", "gui Cancel", "wait 3" }));
			int[] blocks = ((Hashtable)Plist(Path.Combine(run.UserFolder, "Players", "1", "L002.plist"))["Blocks"]).Values.Cast<int>().ToArray();
			Assert.Contains(302, blocks);
			Assert.DoesNotContain(301, blocks);
		}
	}

	[Fact]
	public void EditorLevelsFollowTheScenarioAndEmptyNamesAreRefused()
	{
		GlSingleton g = GlSingleton.I();
		g.ReReg("Scenario", new Hashtable { { "Story", new Hashtable { { "1", "Match3/L001" }, { "2", "Puzzle/P001" } } } });
		g.ReReg("GameType", "Story");
		g.ReReg("LevelNumber", 2);
		EditMenu em = new GameObject().AddComponent<EditMenu>();
		try
		{
			// PageUp/PageDown take a level only from the scenario: its type picks the mode, its name the file.
			Assert.True(em.ButtonsLoad(2));
			Assert.Equal(1, em.newcurrentGP);
			Assert.Equal("P001", em.newfilename);
			Assert.False(em.ButtonsLoad(3));
			// Loading by name takes the level number of the first scenario entry with that name; another name keeps it.
			em.GameParamFromName("L001");
			Assert.Equal(1, g.GetInt("LevelNumber"));
			em.GameParamFromName("Mine");
			Assert.Equal(1, g.GetInt("LevelNumber"));
			em.filename = em.newfilename = string.Empty;
			Assert.False(em.SaveLevel().MoveNext());
			Assert.True(em.notSaved);
			Assert.False(em.DeleteLevel());
		}
		finally
		{
			g.Del("Scenario");
			g.Del("GameType");
			g.Del("LevelNumber");
		}
	}
}
