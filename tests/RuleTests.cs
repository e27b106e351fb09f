/*
 * Saves one table to a temporary file with PListSerializer and loads it back into a table that
 * already holds a key. The test then checks that the two tables merge, that each value keeps its
 * exact type, and that the null entry is dropped.
 */
using System;
using System.Collections;
using System.IO;
using Xunit;

// Rules the jobs rest on, called in-process.
[Collection("game")]
public class RuleTests
{
	[Fact]
	public void PlistKeepsExactTypesAndMergesIntoTheTable()
	{
		string file = Path.Combine(Path.GetTempPath(), "rule-" + Guid.NewGuid() + ".plist");
		Hashtable inner = new Hashtable { { "Score", 120 }, { "Time", 0.25f } };
		Hashtable saved = new Hashtable { { "Name", "Ёлка <&>" }, { "On", true }, { "Table", inner }, { "Skip", null } };
		Assert.Equal(string.Empty, PListSerializer.SavePlistToFile(file, saved));
		Hashtable loaded = new Hashtable { { "Old", 1 } };
		Assert.Equal(string.Empty, PListSerializer.LoadPlistFromFile(file, loaded));
		File.Delete(file);
		Assert.Equal(1, loaded["Old"]);
		Assert.Equal("Ёлка <&>", loaded["Name"]);
		Assert.IsType<bool>(loaded["On"]);
		Hashtable t = Assert.IsType<Hashtable>(loaded["Table"]);
		Assert.IsType<int>(t["Score"]);
		Assert.Equal(0.25f, Assert.IsType<float>(t["Time"]));
		Assert.False(loaded.ContainsKey("Skip"));
		// The file was deleted above, so this load must fail, and the only sign of that is a
		// non-empty return string.
		Assert.NotEqual(string.Empty, PListSerializer.LoadPlistFromFile(file, loaded));
	}
}
