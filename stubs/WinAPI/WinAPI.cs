// Stand-in for the WinAPI plug-in (the Windows desktop the game was written for). The window calls
// only keep their state; the disc check looks at the machine's optical drives for real, and a
// message box has no one to answer it on a headless machine, so it is printed and answers Cancel.
using System;
using System.IO;
using UnityEngine;

public enum MessageBoxResult { Ok = 1, Cancel = 2, Abort = 3, Retry = 4, Ignore = 5, Yes = 6, No = 7 }

public static class WinAPI
{
	public static bool appPauseState;
	internal static string title;
	internal static string gameName;
	internal static bool hooked;

	public static void InitVar(string game) { gameName = game; }
	public static void SetWindowHook() { hooked = true; }
	public static void UnsetWindowHook() { hooked = false; }
	public static void SetTitle(string text) { title = text; }

	// True only when the file really is on a ready optical drive.
	public static bool CheckFileOnCD(string file)
	{
		try
		{
			foreach (DriveInfo d in DriveInfo.GetDrives())
			{
				if (d.DriveType == DriveType.CDRom && d.IsReady && File.Exists(Path.Combine(d.RootDirectory.FullName, file))) return true;
			}
		}
		catch (Exception)
		{
		}
		return false;
	}

	public static MessageBoxResult MessageBox(IntPtr hWnd, string text, string caption, int type)
	{
		Console.WriteLine("MessageBox: " + caption + ": " + (text ?? "").Replace("\r", "").Replace('\n', ' '));
		return MessageBoxResult.Cancel;
	}

	public static int DeskW() { return Screen.currentResolution.width; }
	public static int DeskH() { return Screen.currentResolution.height; }
}
