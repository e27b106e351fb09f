using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;
using static GameRun;

// Match-3 play, magic devices and the coin, through the host on story level 1
// (Load/Match3/L001: goal rows 1/2/3 at the bottom, a checkerboard row, a row of coins and bonuses
// under a group of 4s and a group of 5s, an iced 1 at (20,5), a pair of 3s at (1,7)); then the
// rules the board rests on, in-process.
[Collection("game")]
public class Match3Tests
{
	// A board cell by its column and row (from 1): the first open cell is (1,1), the host moves
	// from it by whole cells.
	static string Cell(int x, int y) { return "click BordersAnchor/BordersEl+0(Clone) " + (x - 1) + " " + (y - 1); }

	// New profile, story on, level 1 loaded, its three opening tips closed.
	static readonly string[] Level1 = Script(FirstRun, new[] { "click M_Main/B_PlayStory", "wait 2", "click M_SelectDifficulty/Border_Play", "wait 3", "click MenuStory/ClickPlane", "wait 2", "click M_Story/Button_Play",
		"wait 9", "key Return", "wait 2", "key Return", "wait 2", "key Return", "wait 2" });

	static string[] Play(params string[] moves) { return Level1.Concat(moves).ToArray(); }

	static Hashtable Story(GameRun run) { return (Hashtable)Plist(Directory.GetFiles(Path.Combine(run.UserFolder, "Players"), "_1_*.plist").Single())["Story"]; }

	static Hashtable SavedLevel(GameRun run) { return Plist(Path.Combine(run.UserFolder, "Players", "1", "L001.plist")); }

	[Fact]
	public void GroupsOfThreeExplodeAndTheGoalsEndTheLevel()
	{
		using (GameRun run = new GameRun())
		{
			// A pair, an iced piece and a spawner cell do nothing; the row of twenty 3s scores
			// 10+20+..+60 (a pop-up on every third piece) and meets the goal of ten 3s.
			run.Play(Play(Cell(1, 7), "wait 1", Cell(20, 5), "wait 1", "click BordersAnchor/BordersEl-3(Clone)", "wait 1", Cell(1, 3), "wait 4"));
			Assert.Equal(210, Story(run)["LevelScore"]);
			Hashtable collapsed = (Hashtable)SavedLevel(run)["PiecesCollapse"];
			Assert.Equal(new object[] { 0, 0, 20 }, new[] { "1", "2", "3" }.Select(k => collapsed[k]).ToArray());
		}
		using (GameRun run = new GameRun())
		{
			// 3s, then 1s, then 2s: the goals are met and tip 4 shows.
			string log = run.Play(Play(Cell(1, 3), "wait 3", Cell(1, 1), "wait 3", Cell(12, 1), "wait 5"));
			Assert.DoesNotContain("Start showing tips 4", log.Substring(0, log.IndexOf("> click BordersAnchor/BordersEl+0(Clone) 11 0")));
			Assert.Contains("Start showing tips 4", run.After("> click BordersAnchor/BordersEl+0(Clone) 11 0"));
		}
	}

	[Fact]
	public void AChargedDeviceActsOnACellAndEmptiesAndAnEmptyOneIsNotPicked()
	{
		using (GameRun run = new GameRun())
		{
			// The Sword is used on a cell and empties; a second pick of it is refused, so the next
			// click reaches the board (the coin row fills the coin), and the coin refills it.
			run.Play(Play("click M_Cons_Match3/Border_MDD02", "wait 1", Cell(4, 11), "wait 6", "click M_Cons_Match3/Border_MDD02", "wait 1",
				Cell(12, 6), "wait 8", "click M_Cons_Match3/Coin", "wait 1", "click M_Cons_Match3/Border_MDD02", "wait 1"));
			Hashtable charge = (Hashtable)Story(run)["ChargeTable"];
			Assert.Equal(50f, charge["1"]);
			Assert.Equal(0f, charge["200"]);
		}
	}

	[Fact]
	public void AFullCoinResetsTheTimeBarAndAnEmptyOneOrARightClickDoesNothing()
	{
		using (GameRun run = new GameRun())
		{
			// The empty coin is not picked (the board still takes the next click); the 5s set off
			// the bonus row under them (rockets, mass, lightning, bomb, rainbow, freeze, coins),
			// which fills the coin; a right click drops a picked coin; the next one resets the time.
			run.Play(Play("click M_Cons_Match3/Coin", "wait 1", Cell(12, 6), "wait 10", "click M_Cons_Match3/Coin", "wait 1",
				"rclick M_Cons_Match3/Border_TimeBack", "wait 1", "click M_Cons_Match3/Coin", "wait 1", "click M_Cons_Match3/Border_TimeBack", "wait 1"));
			Hashtable story = Story(run), level = SavedLevel(run);
			Assert.Equal(0f, ((Hashtable)story["ChargeTable"])["200"]);
			Assert.True((float)level["LevelPlayTime"] < 2f);
			// Only the bonuses can have destroyed 1s, 2s and 3s.
			Hashtable collapsed = (Hashtable)level["PiecesCollapse"];
			Assert.All(new[] { "1", "2", "3" }, k => Assert.True((int)collapsed[k] > 0));
		}
	}

	// ---- rules, in-process ------------------------------------------------------------------

	static T Bare<T>() { return (T)RuntimeHelpers.GetUninitializedObject(typeof(T)); }

	// A layer from rows drawn top row first: a digit is a piece weight ('.' = empty) with a live
	// sprite for pieces; blocks and borders take the given weight where the row shows '#'.
	static T Layer<T>(int weight, params string[] rows) where T : LayerBody
	{
		T l = Bare<T>();
		l.bodysize = new Vector2(rows[0].Length, rows.Length);
		l.elements = new Hashtable();
		l.eldict = new Hashtable();
		l.envdirect = new[] { new Vector2(-1, 0), new Vector2(0, 1), new Vector2(1, 0), new Vector2(0, -1) };
		for (int r = 0; r < rows.Length; r++)
			for (int x = 1; x <= rows[r].Length; x++)
			{
				Vector2 pos = new Vector2(x, rows.Length - r);
				char c = rows[r][x - 1];
				Element el = new Element(c == '#' ? weight : char.IsDigit(c) ? c - '0' : 0);
				l.elements[LayerBody.GetKey(pos)] = el;
				if (l is LayerPieces && el.elweight != 0)
				{
					el.elsprite = new GameObject("piece");
					el.elsprite.AddComponent<PieceInGame>().Do(l, el, pos);
				}
			}
		return l;
	}

	static GameArea Area(LayerPieces pieces, LayerBlocks blocks, LayerBorders borders)
	{
		GameArea ga = Bare<GameArea>();
		typeof(GameArea).GetField("layersdict", BindingFlags.NonPublic | BindingFlags.Instance)
			.SetValue(ga, new Hashtable { { "Pieces", pieces }, { "Blocks", blocks }, { "Borders", borders } });
		ga.checkDropPos = new Hashtable();
		ga.piecesClick = true;
		pieces.numberDevices = new Hashtable();
		blocks.iceWeight = 200;
		GlSingleton.I().ReReg("GameArea", ga);
		return ga;
	}

	static string Exploded(LayerPieces p)
	{
		return string.Join("", Enumerable.Range(0, (int)p.bodysize.y).Select(r => string.Join("", Enumerable.Range(1, (int)p.bodysize.x).Select(x =>
		{
			Element el = p.GetElement(new Vector2(x, p.bodysize.y - r));
			return el.elsprite && el.elsprite.GetComponent<PieceInGame>().myState == 99 ? "*" : ".";
		})) + "/"));
	}

	[Fact]
	public void FloodFillExplodesOnlyConnectedGroupsOfThreeOrMore()
	{
		LayerPieces p = Layer<LayerPieces>(0,
			"11.22",
			"13342",
			"44355");
		LayerBlocks b = Layer<LayerBlocks>(0, ".....", ".....", ".....");
		Element ice = new Element(200) { eldetonate = 2, eladdkey = "add" };
		b.elements["add" + LayerBody.GetKey(new Vector2(5, 2))] = ice;
		GameArea ga = Area(p, b, Layer<LayerBorders>(0, ".....", ".....", "....."));
		try
		{
			ExplodeWeightUpdater upd = Bare<ExplodeWeightUpdater>();
			upd.currentlayer = p;
			foreach (string key in p.elements.Keys.Cast<string>().ToList()) upd.DoOne(p.GetXY(key));
			Assert.Equal(new[] { 3, 2, 3, 3, 0 }, new[] { (1, 3), (4, 1), (5, 2), (2, 2), (3, 3) }.Select(c => p.GetElement(new Vector2(c.Item1, c.Item2)).elexpl));

			// The iced 2 (blocked), the empty cell, the pair of 5s, and any click while clicks are off.
			ga.StartExplosive(new Vector2(5, 2));
			ga.StartExplosive(new Vector2(3, 3));
			ga.StartExplosive(new Vector2(4, 1));
			ga.piecesClick = false;
			ga.StartExplosive(new Vector2(1, 3));
			Assert.Equal("...../...../...../", Exploded(p));

			ga.piecesClick = true;
			ga.StartExplosive(new Vector2(1, 3));
			Assert.Equal("**.../*..../...../", Exploded(p));
			// A group reaching the iced piece takes it too; exploding pieces no longer count as a group.
			ga.StartExplosive(new Vector2(4, 3));
			Assert.Equal("**.**/*...*/...../", Exploded(p));
			upd.DoOne(new Vector2(1, 2));
			Assert.Equal(0, p.GetElement(new Vector2(1, 2)).elexpl);
		}
		finally
		{
			GlSingleton.I().Del("GameArea");
			GlSingleton.I().Del("MaxExplodeWeight");
		}
	}

	[Fact]
	public void PiecesFallToTheLowestFreeCellAndSpawnersDrawEveryFewTurnsABonus()
	{
		// Column 1 falls through a block that pieces lie on (eldetonate 0) onto a solid one, column
		// 2 onto the wall, column 3 is iced in place.
		LayerPieces p = Layer<LayerPieces>(0, "123", "...", "...", "...", "...");
		LayerBlocks b = Layer<LayerBlocks>(5, "...", "...", "#..", "...", "#..");
		b.GetElement(new Vector2(1, 1)).eldetonate = 1;
		b.elements["add" + LayerBody.GetKey(new Vector2(3, 5))] = new Element(200);
		GameArea ga = Area(p, b, Layer<LayerBorders>(-2, "...", "...", ".#.", "...", "..."));
		try
		{
			Assert.Equal(new Vector2(1, 2), ga.CheckDrop(new Vector2(1, 5)));
			Assert.Equal(new Vector2(2, 4), ga.CheckDrop(new Vector2(2, 5)));
			Assert.Equal(new Vector2(3, 5), ga.CheckDrop(new Vector2(3, 5)));

			// A spawner draws enabled ordinary pieces; after 65 draws the 66th is an enabled bonus.
			foreach (int w in new[] { 1, 2, 4, 10, 11 })
				p.eldict[w] = new Element(w) { elenable = w != 4 && w != 11, eldetonate = w >= 10 ? 3 : -1 };
			typeof(GameArea).GetField("randomPieceCount", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
			int[] draws = Enumerable.Range(0, 66).Select(i => ga.GetRandomWeight()).ToArray();
			Assert.All(draws.Take(65), w => Assert.Contains(w, new[] { 1, 2 }));
			Assert.Equal(10, draws[65]);
		}
		finally
		{
			GlSingleton.I().Del("GameArea");
		}
	}

	[Fact]
	public void OnlyPiecesWithAGoalCountAndTheGoalsCompleteWhileTheClockRuns()
	{
		LayerPieces p = Layer<LayerPieces>(0, ".");
		p.eldict[1] = new Element(1) { elcollapserequired = 2 };
		p.eldict[2] = new Element(2) { elcollapserequired = 1 };
		p.eldict[10] = new Element(10) { elcollapserequired = 0 };
		p.collapseElements = new Hashtable { { 1, 1 }, { 2, 1 } };
		TimeManager clock = Bare<TimeManager>();
		GlSingleton.I().ReReg("TimeManager", clock);
		GlSingleton.I().ReReg("PiecesComplete", false);
		try
		{
			p.CollapseInc(2);
			p.CollapseInc(10);
			p.CollapseInc(1);
			Assert.Equal(new[] { 1, 1, 0 }, new[] { 1, 2, 10 }.Select(w => p.GetDictElement(w).elcollapsecount));
			Assert.Equal(2, p.collapseElements.Count);
			clock.timeenable = true;
			p.CollapseInc(2);
			Assert.False(GlSingleton.I().GetBoolean("PiecesComplete"));
			p.CollapseInc(1);
			Assert.True(GlSingleton.I().GetBoolean("PiecesComplete"));
		}
		finally
		{
			GlSingleton.I().Del("TimeManager");
			GlSingleton.I().Del("PiecesComplete");
		}
	}
}
