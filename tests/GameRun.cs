using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the built host as a player does: a separate process on a script, in a temporary copy of
/// Load/, Scenes/ and Resources/, with HOME and XDG_CONFIG_HOME in a temporary folder.
/// </summary>
public sealed class GameRun : IDisposable
{
	/// <summary>A later run with a profile: skip the intro to the main menu.</summary>
	public static readonly string[] LaterRun = { "wait 10", "key Escape", "wait 8" };
	/// <summary>A first run: skip the intro, name the profile "PlayerX"; the main menu is then in front.</summary>
	public static readonly string[] FirstRun = Script(LaterRun, new[] { "type X", "wait 1", "click M_NewPl/Border_ButtonCenter", "wait 3" });

	public readonly string dir;
	public string output = "";

	public GameRun()
	{
		dir = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
		string root = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(root, "Program.sln"))) root = Path.GetDirectoryName(root);
		foreach (string part in new[] { "Load", "Scenes", "Resources" }) Copy(Path.Combine(root, part), Path.Combine(dir, part));
		Directory.CreateDirectory(Path.Combine(dir, "home", ".config"));
		Directory.CreateDirectory(Path.Combine(dir, "tmp"));
	}

	private static void Copy(string from, string to)
	{
		Directory.CreateDirectory(to);
		foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
		foreach (string d in Directory.GetDirectories(from)) Copy(d, Path.Combine(to, Path.GetFileName(d)));
	}

	/// <summary>The game's user folder: the one folder two levels below the config home.</summary>
	public string UserFolder
	{
		get
		{
			string company = Directory.GetDirectories(Path.Combine(dir, "home", ".config")).Single();
			return Directory.GetDirectories(company).Single();
		}
	}

	/// <summary>Plays the script lines and returns the output; fails on an exception line.</summary>
	public string Play(params string[] script)
	{
		File.WriteAllLines(Path.Combine(dir, "script.txt"), script);
		ProcessStartInfo psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\" script.txt");
		psi.WorkingDirectory = dir;
		psi.RedirectStandardOutput = true;
		psi.RedirectStandardError = true;
		psi.Environment["HOME"] = Path.Combine(dir, "home");
		psi.Environment["XDG_CONFIG_HOME"] = Path.Combine(dir, "home", ".config");
		psi.Environment["TMPDIR"] = Path.Combine(dir, "tmp");
		using (Process p = Process.Start(psi))
		{
			var err = p.StandardError.ReadToEndAsync();
			output = p.StandardOutput.ReadToEnd();
			Assert.True(p.WaitForExit(300000), "the host did not end");
			output += err.Result;
		}
		Assert.DoesNotContain("Exception:", output);
		return output;
	}

	/// <summary>The output from the first line that contains the mark on.</summary>
	public string After(string mark)
	{
		int i = output.IndexOf(mark, StringComparison.Ordinal);
		Assert.True(i >= 0, "no line with " + mark);
		return output.Substring(i);
	}

	/// <summary>A script made of several parts.</summary>
	public static string[] Script(params string[][] parts)
	{
		return parts.SelectMany(p => p).ToArray();
	}

	/// <summary>The text from the first mark from up to the next mark to.</summary>
	public static string Between(string text, string from, string to)
	{
		int a = text.IndexOf(from, StringComparison.Ordinal), b = text.IndexOf(to, a + 1, StringComparison.Ordinal);
		Assert.True(a >= 0 && b > a, "no part from " + from + " to " + to);
		return text.Substring(a, b - a);
	}

	/// <summary>A plist file as the game loads it; fails when it does not load.</summary>
	public static Hashtable Plist(string file)
	{
		Hashtable h = new Hashtable();
		Assert.Equal(string.Empty, PListSerializer.LoadPlistFromFile(file, h));
		return h;
	}

	public void Dispose()
	{
		try { Directory.Delete(dir, true); } catch (IOException) { }
	}
}
