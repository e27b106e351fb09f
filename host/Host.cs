// The start of the game on the engine stand-in: loads scene 0, runs frames and plays the input
// commands of a script file (or standard input), then closes the game as a player closes its
// window. Commands: wait <s> | click <path> [<dx> <dy>] | rclick <path> [<dx> <dy>] | drag <path> <dx> <dy>
// | move <path> [<dx> <dy>] | scroll <amount> | key <KeyCode>[+<KeyCode>...] | type <text> | gui <label> | guitext <text> | quit
// (dx dy: widths and heights of the object from its place, e.g. to reach one cell of a board of like-named cells)
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Host
{
	private const int quitFrames = 3000;

	public static int Main(string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		typeof(GlobalIntro).Assembly.GetTypes();
		Engine.Start(Directory.GetCurrentDirectory(), new[] { "Intro", "MenuSM3", "GamePlay" });
		TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
		string line;
		while (!Engine.hasQuit && (line = input.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			Run(line);
		}
		if (!Engine.hasQuit) Command("quit", "");
		Console.Out.Flush();
		return 0;
	}

	private static void Frames(int n)
	{
		for (int i = 0; i < n && !Engine.hasQuit; i++) Engine.Frame();
	}

	private static void Run(string line)
	{
		int sp = line.IndexOf(' ');
		string cmd = sp < 0 ? line : line.Substring(0, sp), arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
		try
		{
			Command(cmd, arg);
		}
		catch (Exception e)
		{
			Console.WriteLine("Host error: " + cmd + ": " + e.Message);
		}
	}

	private static void Command(string cmd, string arg)
	{
		switch (cmd)
		{
			case "wait":
				Frames((int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) / 0.02f));
				break;
			case "click":
			case "rclick":
			case "move":
				string[] a = arg.Split(' ');
				if (!Point(a[0], a.Length > 2 ? float.Parse(a[1], CultureInfo.InvariantCulture) : 0f, a.Length > 2 ? float.Parse(a[2], CultureInfo.InvariantCulture) : 0f)) return;
				Frames(1);
				if (cmd != "move") Press(cmd == "click" ? 0 : 1);
				break;
			case "drag":
				string[] p = arg.Split(' ');
				float dx = float.Parse(p[1], CultureInfo.InvariantCulture), dy = float.Parse(p[2], CultureInfo.InvariantCulture);
				if (!Point(p[0], 0, 0)) return;
				Frames(1);
				Engine.Button(0, true);
				Frames(1);
				for (int i = 0; i < 10; i++)
				{
					Engine.MoveMouse(dx / 10f, dy / 10f);
					Frames(1);
				}
				Engine.Button(0, false);
				Frames(1);
				break;
			case "scroll":
				Engine.Scroll(float.Parse(arg, CultureInfo.InvariantCulture) * 0.1f);
				Frames(1);
				break;
			case "key":
				string[] keys = arg.Split('+');
				foreach (string k in keys) Engine.Key((KeyCode)Enum.Parse(typeof(KeyCode), k, true), true);
				Frames(1);
				foreach (string k in keys) Engine.Key((KeyCode)Enum.Parse(typeof(KeyCode), k, true), false);
				Frames(1);
				break;
			case "type":
				Engine.Type(arg);
				Frames(1);
				break;
			case "gui":
				Engine.GuiPress(arg);
				if (!Engine.Frame()) Console.WriteLine("Host error: no GUI control \"" + arg + "\"");
				break;
			case "guitext":
				Engine.GuiText(arg);
				if (!Engine.Frame()) Console.WriteLine("Host error: no GUI text field");
				break;
			case "quit":
				Engine.Quit();
				for (int i = 0; i < quitFrames && !Engine.hasQuit; i++) Engine.Frame();
				break;
			default:
				Console.WriteLine("Host error: unknown command " + cmd);
				break;
		}
	}

	private static bool Point(string path, float dx, float dy)
	{
		if (Engine.PointAt(path, dx, dy)) return true;
		Console.WriteLine("Host error: no object " + path);
		return false;
	}

	private static void Press(int button)
	{
		Engine.Button(button, true);
		Frames(1);
		Engine.Button(button, false);
		Frames(1);
	}
}
