/*
 * Keeps up to maxPlayers player profiles as plist files under the user's application data folder,
 * and holds the progress of the one active profile in memory. Each profile file is named by its
 * slot number plus the player name in hex. The active file carries a leading underscore, so
 * activating or deactivating a profile is a file rename. The constructor, reached through
 * getInstance, sets the folder path and rebuilds the name list, and must run before the static
 * methods that build paths from _path. ChangeActivePlayer, LoadActivePlayer and SaveActivePlayer
 * move the active profile between disk and hash, while CheckFill and the getters and setters read
 * and write per-game-type sections of hash in place.
 */
using System;
using System.IO;
using System.Collections;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public partial class PlayerProp
{
    /// <summary>
    /// Also sizes namelist at static initialization, since it is declared first; assigning a new
    /// value later does not resize namelist.
    /// </summary>
    public static int		maxPlayers	= 5;

    private static PlayerProp 	_instance;
    /// <summary>
    /// Entries from the last folder scan in GetPlayerList; FileActive reads them by index.
    /// </summary>
    private static UnityScript.Lang.Array 	filelist	= new UnityScript.Lang.Array();
    /// <summary>
    /// Profile of the active player as loaded by LoadActivePlayer; CheckFill and the accessors
    /// change it in place and SaveActivePlayer writes it.
    /// </summary>
    public static Hashtable 	hash;
    /// <summary>
    /// Template written as the initial file of every profile made by CreatePlayer, with empty
    /// Arcade and Story sections.
    /// </summary>
    public static Hashtable	hashnew;
    /// <summary>
    /// Player name per slot, with string.Empty marking a free slot; slot i maps to file prefix i +
    /// 1.
    /// </summary>
    public static string[] 	namelist	= new string[maxPlayers];
    /// <summary>
    /// Slot of the active player, or -1 when no profile is active.
    /// </summary>
    public static int 		idxPlayer	= -1;
    /// <summary>
    /// Players folder; null until the constructor runs.
    /// </summary>
    public static string 	_path;

    public PlayerProp()
    {
	// Each construction replaces the shared tables, so progress in hash that was not saved is
	// dropped.
	hash = new Hashtable();

	hashnew = new Hashtable();
	hashnew.Add("Arcade", new Hashtable());
	hashnew.Add("Story", new Hashtable());

	_path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/" + 
		GlSingleton.I().Company() + "/" + 
		GlSingleton.I().Game() + "/Players";
	if (Stat.isLog)
	    UnityEngine.Debug.Log ("Players profile path: " + _path);

	if(!Directory.Exists(_path))
	{
	    Directory.CreateDirectory(_path);
	    if (Stat.isLog)
		UnityEngine.Debug.Log ("Players directory " + _path + " created");
	}

	// If the scan found profiles but none is active, the lowest filled slot is activated by
	// renaming its file; hash is not loaded here.
	if (GetPlayerList()) {
	    if (idxPlayer == -1) {
		for (int i = 0; i < PlayerProp.maxPlayers; i++) {
		    if (namelist[i] != string.Empty) {
			idxPlayer = i;
			NameActive(idxPlayer, true);
			break;
		    }
		}
	    }
	}
    }

    /// <summary>
    /// Lazily creates the single instance; later calls return it without rescanning the folder.
    /// </summary>
    public static PlayerProp getInstance ()
    {
	if (_instance == null)
	{
	    _instance = new PlayerProp();
	}

	return _instance;
    }

    public static void ClearNames()
    {
	// No slot stays active after this, so a player has to be chosen again.
	idxPlayer = -1;
	for (int i = 0; i < PlayerProp.maxPlayers; i++)
	    namelist[i] = string.Empty;
    }

    public static bool GetPlayerList()
    {
	bool ret = false;
	int i;

	// Rescans the folder; slots are filled again by FileToList for each file found.
	filelist = (UnityScript.Lang.Array) Directory.GetFiles(_path, "*.plist");
	ClearNames();

	// ret becomes true once any FileToList call returns true, and later results no longer change
	// it.
	for (i = 0; i < filelist.length; ++i) {
	    if (ret)
		FileToList(i);
	    else
		ret = FileToList(i);
	}

	return ret;
    }

    /// <summary>
    /// Returns false when idx is -1 or the slot is taken, or when SavePlistToFile returns a
    /// non-empty message. Example: slot 1 named "Al" gives the inactive file 2_0041006C.plist.
    /// </summary>
    public static bool CreatePlayer (string username, int idx)
    {
	if (idx != -1) {
	    if (namelist[idx] == string.Empty) {
		string newfilename = (idx + 1) + "_" + NameToFile(username);
		if (PListSerializer.SavePlistToFile (_path + "/" + newfilename + ".plist", hashnew) == string.Empty)
		{
		    // The slot is taken only after the file is written, and the slot folder named idx + 1
		    // is emptied by deleting and recreating it.
		    namelist[idx] = username;

		    //create player directory
		    if (Directory.Exists(_path + "/" + (idx + 1)))
			Directory.Delete(_path + "/" + (idx + 1), true);

		    Directory.CreateDirectory(_path + "/" + (idx + 1));

		    if (Stat.isLog)
			UnityEngine.Debug.Log ("Player: " + username + " created");
			
		    return true;
		}
	    }
	}

	return false;
    }


    /// <summary>
    /// The new file is renamed to its active name and idxPlayer is set before LoadActivePlayer,
    /// which opens the underscored file of idxPlayer; passing save as false drops unsaved changes
    /// in hash. The result is that of LoadActivePlayer.
    /// </summary>
    public static bool ChangeActivePlayer (int idx, bool save)
    {

	if (idxPlayer != -1) { // save player properties
	    if (save)
		SaveActivePlayer ();
	    NameActive (idxPlayer, false);
	}

	NameActive(idx, true);
	idxPlayer = idx;
	return LoadActivePlayer ();
    }

    /// <summary>
    /// Returns false only when no player is active; a failed write is logged as an error.
    /// </summary>
    public static bool SaveActivePlayer ()
    {
	string mes;

	if (idxPlayer == -1)
	{
	    if (Stat.isLog)
		UnityEngine.Debug.Log ("Active player not found");

	    return false;
	}


	// Example: slot 0 named "Al" is written to _1_0041006C.plist.
	string dirname = _path + "/_" + (idxPlayer + 1) + "_";
	mes = PListSerializer.SavePlistToFile (dirname + NameToFile(PlayerProp.namelist [PlayerProp.idxPlayer]) + ".plist", hash);
	if (mes == string.Empty) {
	    if (Stat.isLog)
		UnityEngine.Debug.Log ("Player " + PlayerProp.namelist [PlayerProp.idxPlayer] + " saved");
	} else {
	    UnityEngine.Debug.LogError ("Player " + PlayerProp.namelist [PlayerProp.idxPlayer] + " not saved: " + mes);
	}

       	return true;
    }

    /// <summary>
    /// Returns false only when no player is active.
    /// </summary>
    public static bool DeletePlayer ()
    {
	int i;
	bool ret = false;
	string dirname;

	if (idxPlayer == -1) {
	    if (Stat.isLog)
		UnityEngine.Debug.Log ("Player " + PlayerProp.namelist [PlayerProp.namelist.Length - 1] + " not found");
	    return false;
	}


	// Deletes the active file and the slot folder; a failure is logged and the slot is still
	// cleared below.
	try {
	    dirname = _path + "/_" + (idxPlayer + 1) + "_";
	    File.Delete (dirname + NameToFile(PlayerProp.namelist [idxPlayer]) + ".plist");

	    if (Directory.Exists(_path + "/" + (idxPlayer + 1)))
		Directory.Delete (_path + "/" + (idxPlayer + 1), true);
	}  catch (Exception ex) {
	    UnityEngine.Debug.LogError(ex);
	}

	if (Stat.isLog)
	    UnityEngine.Debug.Log ("Player " + PlayerProp.namelist [idxPlayer] + " destroyed");

	// Searches downward from the deleted slot first, then upward, and activates the first filled
	// slot without saving. Example: with slots 0, 2 and 3 filled, deleting 2 activates 0, while
	// deleting 0 activates 2. ChangeActivePlayer's rename of the old file does nothing since its
	// name is now empty.
	PlayerProp.namelist [idxPlayer] = string.Empty;
	for (i = idxPlayer - 1; i >= 0; i--){
	    if (PlayerProp.namelist [i] != string.Empty) {
		ret = true;
		ChangeActivePlayer (i, false);
		break;
	    }
	}

	if (!ret) {
	    for (i = idxPlayer + 1; i < PlayerProp.maxPlayers; i++) {
		if (PlayerProp.namelist [i] != string.Empty) {
		    ret = true;
		    ChangeActivePlayer (i, false);
		    break;
		}
	    }
	}
	// With no profile left none is active, so the next new profile is not renamed as the old one.
	if (!ret)
	    idxPlayer = -1;

	return true;
    }

    /// <summary>
    /// Returns the name in the active slot, or string.Empty when none is active.
    /// </summary>
    public string GetActivePlayer (){
	if (idxPlayer != -1) {
		return namelist[idxPlayer];
	}
	return string.Empty;
    }

    /// <summary>
    /// Writes each UTF-16 code unit as four uppercase hex digits; the format pads with spaces,
    /// which Replace turns into zeros. Example: "Al" gives "  41" and "  6C", so "0041006C".
    /// </summary>
    public static string NameToFile(string playername)
    {
	string res = string.Empty;

	for (int i = 0; i < playername.Length; i++)
	    res += string.Format("{0,4:X}", System.Convert.ToUInt16(playername[i]));
	res = res.Replace(" ", "0");

	return res;
    }

    /// <summary>
    /// Reverses NameToFile by reading four hex digits per character; a length that is not a
    /// multiple of four gives string.Empty, and non-hex text makes Convert.ToUInt16 throw. Example:
    /// "0041006C" has 8 characters, so cnt is 2, giving "Al".
    /// </summary>
    public static string FileToName(string filename)
    {
	string res = string.Empty;
	int cnt = (int) (UnityScript.Lang.Extensions.get_length(filename) * 0.250f);
	int reminder = UnityScript.Lang.Extensions.get_length(filename) % 4;

	if (reminder == 0) {
	    for (int i = 0; i < cnt; i++) {
		string item = filename.Substring(i * 4, 4);
		ushort charCode = System.Convert.ToUInt16(item, 16);
		res += System.Convert.ToChar(charCode);
	    }
	}

	return res;
    }

    /// <summary>
    /// Renames the scanned entry at idx to or from its underscored name; a false-like entry is
    /// skipped and a failed move is logged as an error.
    /// </summary>
    public static void FileActive(int idx, bool active)
    {
	if (RuntimeServices.ToBool(filelist [idx])) {
	    string fname = (string)filelist[idx];
	    try {
		if (active) {
		    Directory.Move(_path + "/" + fname + ".plist", _path + "/_" + fname + ".plist");
		} else {
		    Directory.Move(_path + "/_" + fname + ".plist", _path + "/" + fname + ".plist");
		}
	    } catch (Exception ex) {
		UnityEngine.Debug.LogError(ex);
	    }
	}
    }

    /// <summary>
    /// Renames the slot's file between its plain and underscored names; an empty slot does nothing,
    /// and a failed move, such as a file already in that state, is logged only when Stat.isLog is
    /// set.
    /// </summary>
    public static void NameActive(int idx, bool active)
    {
	if (PlayerProp.namelist [idx] != string.Empty)
	{
	    string fname = (idx + 1) + "_" + NameToFile(PlayerProp.namelist [idx]);
	    try {
		if (active) {
		    Directory.Move(_path + "/" + fname + ".plist", _path + "/_" + fname + ".plist");
		} else {
		    Directory.Move(_path + "/_" + fname + ".plist", _path + "/" + fname + ".plist");
		}
	   }  catch (Exception ex) {
	    if (Stat.isLog)
		UnityEngine.Debug.Log(ex);
	   }
	}
    }

    /// <summary>
    /// Returns false when no player is active or the load message is non-empty; on success it also
    /// sends LockArcade through Msg.Call.
    /// </summary>
    public static bool LoadActivePlayer()
    {
	if (idxPlayer == -1)
	{
	    if (Stat.isLog)
		UnityEngine.Debug.Log ("Active player not found");

	    return false;
	}

	GlSingleton.I().ClearHash(hash);

	string dirname = _path + "/_" + (idxPlayer + 1) + "_";
	string fname = dirname + NameToFile(PlayerProp.namelist [idxPlayer]) + ".plist";

	string mes = PListSerializer.LoadPlistFromFile (fname, hash);

	if (mes == string.Empty)
	{
	    if (Stat.isLog)
		UnityEngine.Debug.Log ("Active player " + PlayerProp.namelist [idxPlayer] + " profile loaded");
	    Msg.Call("LockArcade");
	    return true;
	}
	else
	{
	    UnityEngine.Debug.LogError ("Unable to open active player profile: " + mes);
	    return false;
	}
    }

    /// <summary>
    /// Returns the section of hash for gametype, creating it if missing and adding defaults only
    /// for absent keys, so loaded values are kept. The returned table is the one stored in hash, so
    /// setters change the profile directly and persist on the next SaveActivePlayer. Any gametype
    /// string creates a section here; only the score and difficulty accessors reject names other
    /// than Arcade and Story.
    /// </summary>
    public Hashtable CheckFill(string gametype)
    {
	Hashtable table = null;
	table = (Hashtable) hash[gametype];
	if (table == null) {
	    table = new Hashtable();
	    hash.Add (gametype, table);
	}

	if (!table.Contains ("LastLevel"))
	    table.Add("LastLevel", 1);
	if (!table.Contains ("LastLevelComplited"))
	    table.Add("LastLevelComplited", 0);
	if (!table.Contains ("GameLock"))
	    table.Add("GameLock", true);
	if (!table.Contains ("LevelTimes"))
	    table.Add("LevelTimes", new Hashtable());
	if (!table.Contains ("ChargeTable"))
	    table.Add("ChargeTable", new Hashtable());
	if (!table.Contains ("StumpTable"))
	    table.Add("StumpTable", new Hashtable());
	if (!table.Contains ("Castles"))
	    table.Add("Castles", new Hashtable());
	if (!table.Contains ("TotalScore"))
	    table.Add("TotalScore", 0);
	if (!table.Contains ("LevelScore"))
	    table.Add("LevelScore", 0);
	if (!table.Contains ("Difficulty"))
	    table.Add("Difficulty", string.Empty);

	return table;
    }

    /// <summary>
    /// A section without a stored value yields the default 1.
    /// </summary>
    public int GetLastLevel (string gametype)
    {
	Hashtable table = CheckFill(gametype);
	return RuntimeServices.UnboxInt32(table["LastLevel"]);
    }

    public void SetLastLevel (string gametype, int levelnum)
    {
	Hashtable table = CheckFill(gametype);
	table["LastLevel"] = levelnum;
    }

    public bool GetGameLock (string gametype)
    {
	Hashtable table = CheckFill(gametype);
	return RuntimeServices.UnboxBoolean(table["GameLock"]);
    }

    public void SetGameLock (string gametype, bool lockstate)
    {
	Hashtable table = CheckFill(gametype);
	table["GameLock"] = lockstate;
    }

    public int GetLastLevelComplited (string gametype)
    {
	Hashtable table = CheckFill(gametype);
	return RuntimeServices.UnboxInt32(table["LastLevelComplited"]);
    }

    public void SetLastLevelComplited (string gametype, int levelnum)
    {
	Hashtable table = CheckFill(gametype);
	table["LastLevelComplited"] = levelnum;
    }

    public Hashtable GetLevelTimes (string gametype)
    {
	Hashtable table = CheckFill(gametype);
	return (Hashtable) table["LevelTimes"];
    }

    public Hashtable GetCastles (string gametype)
    {
	Hashtable table = CheckFill(gametype);
	return (Hashtable) table["Castles"];
    }

    /// <summary>
    /// Castle flags are keyed by num as a string, e.g. 3 is stored under "3", and an existing entry
    /// is overwritten.
    /// </summary>
    public void SetCastles (string gametype, int num, bool enable)
    {
	Hashtable table = CheckFill(gametype);
	Hashtable ctable = (Hashtable) table["Castles"];
	if (ctable == null) {
	    ctable = new Hashtable();
	    table["Castles"] = ctable;
	}

	string key = Convert.ToString(num);
	if (key != string.Empty) {
	    if (ctable.Contains(key))
		ctable[key] = enable;
	    else
		ctable.Add(key, enable);
	}
    }

    /// <summary>
    /// Keeps the best time per level: with 42.5 stored, 40.0 replaces it and 45.0 is ignored; the
    /// first time for a level is always stored.
    /// </summary>
    public void SetLevelTimes (string gametype, int levelnum, float leveltime)
    {
	Hashtable table = CheckFill(gametype);
	Hashtable ttable = (Hashtable) table["LevelTimes"];
	if (ttable == null) {
	    ttable = new Hashtable();
	    table["LevelTimes"] = ttable;
	}

	string key = Convert.ToString(levelnum);
	if (key != string.Empty) {
	    if (ttable.Contains(key)) {
		float t = RuntimeServices.UnboxSingle(ttable[key]);
		if (leveltime < t)
		    ttable[key] = leveltime;
	    } else {
		ttable.Add(key, leveltime);
	    }
	}
    }

    public Hashtable GetChargeTable (string gametype)
    {
	Hashtable table = CheckFill(gametype);
	return (Hashtable) table["ChargeTable"];
    }

    /// <summary>
    /// Stores count under energyID as a string key, replacing any earlier value.
    /// </summary>
    public void SetChargeTable (string gametype, int energyID, float count)
    {
	Hashtable table = CheckFill(gametype);
	Hashtable ctable = (Hashtable) table["ChargeTable"];
	if (ctable == null) {
	    ctable = new Hashtable();
	    table["ChargeTable"] = ctable;
	}

	string key = Convert.ToString(energyID);
	if (key != string.Empty) {
	    if (ctable.Contains(key))
		ctable[key] = count;
	    else
		ctable.Add(key, count);
	}
    }

    public Hashtable GetStumpTable (string gametype)
    {
	Hashtable table = CheckFill(gametype);
	return (Hashtable) table["StumpTable"];
    }

    /// <summary>
    /// Uses the same string-key scheme as SetCastles, keyed by persnum.
    /// </summary>
    public void SetStumpTable (string gametype, int persnum, bool persstate)
    {
	Hashtable table = CheckFill(gametype);
	Hashtable stable = (Hashtable) table["StumpTable"];
	if (stable == null) {
	    stable = new Hashtable();
	    table["StumpTable"] = stable;
	}

	string key = Convert.ToString(persnum);
	if (key != string.Empty) {
	    if (stable.Contains(key))
		stable[key] = persstate;
	    else
		stable.Add(key, persstate);
	}
    }

    /// <summary>
    /// Only Arcade and Story are accepted; other names log an error and return 0 without touching
    /// hash.
    /// </summary>
    public int GetTotalScore (string gametype)
    {
	if (gametype != "Arcade" && gametype != "Story") {
	    UnityEngine.Debug.LogError ("! -------- Wrong GameType -------- !");
	    return 0;
	}


	Hashtable table = CheckFill(gametype);

	return RuntimeServices.UnboxInt32(table["TotalScore"]);

    }

    public void SetTotalScore (string gametype, int score)
    {
	if (gametype != "Arcade" && gametype != "Story") {
	    UnityEngine.Debug.LogError ("! -------- Wrong GameType -------- !");
	    return;
	}


	Hashtable table = CheckFill(gametype);

	table["TotalScore"] = score;
    }

    public int GetLevelScore (string gametype)
    {
	if (gametype != "Arcade" && gametype != "Story") {
	    UnityEngine.Debug.LogError ("! -------- Wrong GameType -------- !");
	    return 0;
	}


	Hashtable table = CheckFill(gametype);

	return RuntimeServices.UnboxInt32(table["LevelScore"]);
    }

    public void SetLevelScore (string gametype, int score)
    {
	if (gametype != "Arcade" && gametype != "Story") {
	    UnityEngine.Debug.LogError ("! -------- Wrong GameType -------- !");
	    return;
	}


	Hashtable table = CheckFill(gametype);

	table["LevelScore"] = score;
    }

    /// <summary>
    /// Returns string.Empty both for an unknown game type and for a section whose Difficulty was
    /// never set.
    /// </summary>
    public string GetDifficulty (string gametype)
    {
	if (gametype != "Arcade" && gametype != "Story") {
	    UnityEngine.Debug.LogError ("! -------- Wrong GameType -------- !");
	    return string.Empty;
	}


	Hashtable table = CheckFill(gametype);

	return (string) table["Difficulty"];
    }

    public void SetDifficulty (string gametype, string dfclt)
    {
	if (gametype != "Arcade" && gametype != "Story") {
	    UnityEngine.Debug.LogError ("! -------- Wrong GameType -------- !");
	    return;
	}


	Hashtable table = CheckFill(gametype);

	table["Difficulty"] = dfclt;
    }

    public void Main()
    {

    }
}
