// File helpers of the game: data folder, single running copy, textures read from image files.
using System;
using System.IO;
using UnityEngine;

public class FileUtils : MonoBehaviour
{
	private static string appPath;
	// Kept open for the whole process: the exclusive lock marks this copy as the running one.
	private static FileStream instanceLock;

	/// <summary>
	/// Folder that holds Load/, without a trailing slash. In a built player the data folder sits one
	/// level below it, in the editor it is dataPath itself, elsewhere the working directory.
	/// </summary>
	public static string GetAppPath()
	{
		if (appPath == null)
		{
			if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
				appPath = Application.dataPath + "/..";
			else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
				appPath = Application.dataPath;
			else
				appPath = ".";
		}
		return appPath;
	}

	/// <summary>
	/// True when another copy already holds the lock; this copy then quits, since its caller only
	/// stops booting. The first call of a copy takes the lock; later calls of the same copy return
	/// false.
	/// </summary>
	public static bool CheckDouble()
	{
		if (instanceLock != null) return false;
		try
		{
			instanceLock = new FileStream(Path.Combine(Path.GetTempPath(), "single-copy-app.lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
			return false;
		}
		catch (IOException)
		{
			Application.Quit();
			return true;
		}
		catch (Exception ex)
		{
			// No lock can be taken (e.g. no rights on the temp folder): let this copy run.
			if (Stat.isLog) Debug.Log("CheckDouble: " + ex.Message);
			return false;
		}
	}

	/// <summary>
	/// Synchronous: p.tex is a new texture on return, which the caller owns and destroys. A missing
	/// file leaves a blank texture of the given size.
	/// </summary>
	public void LoadTexture(TextureLoadParam p)
	{
		p.tex = new Texture2D(p.width, p.height, TextureFormat.ARGB32, false);
		if (File.Exists(p.path))
		{
			p.tex.LoadImage(File.ReadAllBytes(p.path));
			p.tex.Apply();
		}
		else if (Stat.isLog)
			Debug.LogError("Texture file not found: " + p.path);
	}
}
