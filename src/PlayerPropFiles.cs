// The part of PlayerProp that turns profile file names back into the slot list.
using System;
using System.IO;

public partial class PlayerProp
{
	/// <summary>
	/// filelist[i] is a full path "<dir>/[_]<slot+1>_<HEX>.plist", HEX being four uppercase hex
	/// digits per character (NameToFile). Sets namelist[slot], and idxPlayer for the active file
	/// (leading "_"). False for foreign or malformed names and for a slot that already has a name
	/// (the first file found keeps it).
	/// </summary>
	static bool FileToList(int i)
	{
		string file = filelist[i] as string;
		if (file == null || Path.GetExtension(file) != ".plist") return false;
		string fname = Path.GetFileNameWithoutExtension(file);
		bool active = fname.StartsWith("_");
		if (active) fname = fname.Substring(1);

		int sep = fname.IndexOf('_');
		if (sep < 1 || sep > 3) return false;
		int slot = 0;
		for (int k = 0; k < sep; k++)
		{
			if (fname[k] < '0' || fname[k] > '9') return false;
			slot = slot * 10 + (fname[k] - '0');
		}
		if (slot < 1 || slot > maxPlayers) return false;
		slot--;

		string hex = fname.Substring(sep + 1);
		if (hex.Length == 0 || hex.Length % 4 != 0) return false;
		foreach (char c in hex)
			if (!(c >= '0' && c <= '9' || c >= 'A' && c <= 'F')) return false;

		if (!string.IsNullOrEmpty(namelist[slot]))
		{
			if (Stat.isLog) UnityEngine.Debug.Log("Player slot " + (slot + 1) + " already taken, file skipped: " + file);
			return false;
		}
		namelist[slot] = FileToName(hex);
		if (active) idxPlayer = slot;
		return true;
	}
}
