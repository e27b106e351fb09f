/*
 * Keeps one process-wide instance that holds a named registry of shared objects in a static
 * dictionary, with helpers that read and write two hashtables stored in it under Config and
 * Settings. Entries go in through Reg (refuses duplicates), Set (overwrites) or ReReg (deletes
 * first). They come out through Get and its typed wrappers, and leave through Del, which destroys
 * a GameObject value. The config and settings readers return 0, false or an empty string when the
 * table or key is missing, and their setters try to clear and destroy the old value before storing
 * the new one. The rest are helpers for easing values, sprite text objects, material colours,
 * logging and timestamps, several of which check Stat.isLog before logging.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[SerializableAttribute]
public class GlSingleton
{
	public int slide;

	public int explodeParticleCount;

	public int maxParticleCount;

	/// <summary>
	/// Static, so every GlSingleton, including a rejected second one, shares one registry; it is
	/// created only by the first constructor run.
	/// </summary>
	private static ExDictionary Dict;

	private static GlSingleton instance;

	/// <summary>
	/// Field defaults are set before the duplicate check, so a second instance still gets them but
	/// neither replaces instance nor resets the registry.
	/// </summary>
	public GlSingleton()
	{
		slide = 0;
		explodeParticleCount = 0;
		maxParticleCount = 40;
		if (instance != null)
		{
			Debug.LogWarning("Cannot have two instances of GlSingleton. Use GlSingleton.I()");
			return;
		}
		Dict = new ExDictionary();
		instance = this;
		if (Stat.isLog)
		{
			Debug.Log("GlSingleton instance created.");
		}
	}

	/// <summary>
	/// Creates the instance lazily on first call; the constructor already stores itself in
	/// instance, and the assignment here stores the same object.
	/// </summary>
	public static GlSingleton I()
	{
		if (instance == null)
		{
			instance = new GlSingleton();
		}
		return instance;
	}

	/// <summary>
	/// Adds a new entry and returns obj; if the name is taken it logs an error, leaves the old
	/// entry in place and returns null, so callers can test the result.
	/// </summary>
	public object Reg(string objname, object obj)
	{
		if (Dict.Dict.Contains(objname))
		{
			Debug.LogError("GlSingleton already contains object [" + objname + "]. First destroy them.");
			return null;
		}
		Dict.Set(objname, obj);
		CustomParamLogging(objname, obj);
		return obj;
	}

	public bool Cont(string objname)
	{
		return Dict.Dict.Contains(objname);
	}

	/// <summary>
	/// Stores obj whether or not the name exists; unlike ReReg, a replaced value is not destroyed.
	/// </summary>
	public object Set(string objname, object obj)
	{
		Dict.Set(objname, obj);
		CustomParamLogging(objname, obj);
		return obj;
	}

	public void CustomParamLogging(string objname, object obj)
	{
		if (!Stat.isLog)
		{
			return;
		}
		// Only the ButtonsBusy entry is logged, and its value is unboxed as a boolean, so that
		// entry must hold a bool while logging is on.
		if (!(objname == "ButtonsBusy"))
		{
			return;
		}
		bool hob = Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(obj);
		LogWithGameTime("~                                     ButtonsBusy set " + hob + "~");
	}

	/// <summary>
	/// Missing names are ignored. The value is destroyed only when its runtime type is GameObject;
	/// other values are just removed from the registry, and an error from Destroy is logged without
	/// stopping the removal.
	/// </summary>
	public void Del(string objname)
	{
		if (!Dict.Dict.Contains(objname))
		{
			return;
		}
		object obj = Dict.Get(objname);
		if (obj != null)
		{
			try
			{
				if (UnityRuntimeServices.GetTypeOf(obj) == typeof(GameObject))
				{
					UnityEngine.Object.Destroy((UnityEngine.Object) Boo.Lang.Runtime.RuntimeServices.Coerce(obj, typeof(UnityEngine.Object)));
				}
			}
			catch (Exception ex)
			{
				Debug.LogError(ex);
			}
		}
		Dict.Dict.Remove(objname);
	}

	/// <summary>
	/// Replaces an existing entry after Del has destroyed a GameObject value, then registers obj,
	/// and returns obj in every case.
	/// </summary>
	public object ReReg(string objname, object obj)
	{
		if (Cont(objname))
		{
			Del(objname);
		}
		Reg(objname, obj);
		CustomParamLogging(objname, obj);
		return obj;
	}

	/// <summary>
	/// A null value is logged as an error but still returned, so the wrappers below receive it.
	/// </summary>
	public object Get(string objname)
	{
		object obj = Dict.Get(objname);
		if (obj == null)
		{
			Debug.LogError("GlSingleton get error - object [" + objname + "] is null");
		}
		return obj;
	}

	/// <summary>
	/// Reads the ElementBrush entry without the null error that Get would log.
	/// </summary>
	public object GetElementBrush()
	{
		object obj = Dict.Get("ElementBrush");
		return obj;
	}

	/// <summary>
	/// The getters from here to GetGF go through Get, so a null entry is logged before the value is
	/// coerced to the target type.
	/// </summary>
	public GameObject GetGO(string objname)
	{
		return (GameObject)Boo.Lang.Runtime.RuntimeServices.Coerce(Get(objname), typeof(GameObject));
	}

	public GameArea GetGA()
	{
		return (GameArea)Boo.Lang.Runtime.RuntimeServices.Coerce(Get("GameArea"), typeof(GameArea));
	}

	public PuzzleArea GetPA()
	{
		return (PuzzleArea)Boo.Lang.Runtime.RuntimeServices.Coerce(Get("PuzzleArea"), typeof(PuzzleArea));
	}

	public HiddenObjectArea GetHO()
	{
		return (HiddenObjectArea)Boo.Lang.Runtime.RuntimeServices.Coerce(Get("HiddenObjectArea"), typeof(HiddenObjectArea));
	}

	public TenHiddenArea GetTen()
	{
		return (TenHiddenArea)Boo.Lang.Runtime.RuntimeServices.Coerce(Get("TenHiddenArea"), typeof(TenHiddenArea));
	}

	public Font GetGF()
	{
		return (Font)Boo.Lang.Runtime.RuntimeServices.Coerce(Get("GameFont"), typeof(Font));
	}

	/// <summary>
	/// A null name returns null without a lookup or error log.
	/// </summary>
	public SoundElement GetSE(string seName)
	{
		if (seName != null)
		{
			return (SoundElement)Boo.Lang.Runtime.RuntimeServices.Coerce(Get(seName), typeof(SoundElement));
		}
		return null;
	}

	public Hashtable GetConfig()
	{
		return (Hashtable)Boo.Lang.Runtime.RuntimeServices.Coerce(Get("Config"), typeof(Hashtable));
	}

	public Hashtable GetSettings()
	{
		return (Hashtable)Boo.Lang.Runtime.RuntimeServices.Coerce(Get("Settings"), typeof(Hashtable));
	}

	/// <summary>
	/// False when the Config table is absent or lacks the key; GetConfig still logs an error if the
	/// table itself is null.
	/// </summary>
	public bool ContConfig(string parName)
	{
		Hashtable hash = GetConfig();
		if (hash != null && hash.Contains(parName))
		{
			return true;
		}
		return false;
	}

	public bool ContSettings(string parName)
	{
		Hashtable hash = GetSettings();
		if (hash != null && hash.Contains(parName))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns 0 when the table or key is missing, so a stored 0 and an absent key look the same;
	/// ContConfig tells them apart.
	/// </summary>
	public float GetConfigFloat(string parName)
	{
		Hashtable hash = GetConfig();
		if (hash == null)
		{
			return 0f;
		}
		if (!hash.Contains(parName))
		{
			return 0f;
		}
		return Boo.Lang.Runtime.RuntimeServices.UnboxSingle(hash[parName]);
	}

	public string GetConfigString(string parName)
	{
		Hashtable hash = GetConfig();
		if (hash == null)
		{
			return string.Empty;
		}
		if (!hash.Contains(parName))
		{
			return string.Empty;
		}
		return (string)Boo.Lang.Runtime.RuntimeServices.Coerce(hash[parName], typeof(string));
	}

	public string GetSettingsString(string parName)
	{
		Hashtable hash = GetSettings();
		if (hash == null)
		{
			return string.Empty;
		}
		if (!hash.Contains(parName))
		{
			return string.Empty;
		}
		return (string)Boo.Lang.Runtime.RuntimeServices.Coerce(hash[parName], typeof(string));
	}

	public bool GetConfigBoolean(string parName)
	{
		Hashtable hash = GetConfig();
		if (hash == null)
		{
			return false;
		}
		if (!hash.Contains(parName))
		{
			return false;
		}
		return Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(hash[parName]);
	}

	public bool GetSettingsBoolean(string parName)
	{
		Hashtable hash = GetSettings();
		if (hash == null)
		{
			return false;
		}
		if (!hash.Contains(parName))
		{
			return false;
		}
		return Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(hash[parName]);
	}

	public int GetConfigInt(string parName)
	{
		Hashtable hash = GetConfig();
		if (hash == null)
		{
			return 0;
		}
		int result;
		if (!hash.Contains(parName))
		{
			result = 0;
		}
		else
		{
			result = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(hash[parName]);
		}
		return result;
	}

	/// <summary>
	/// Both failure cases log the same message and return null.
	/// </summary>
	public Hashtable GetConfigHash(string parName)
	{
		Hashtable hash = GetConfig();
		if (hash == null)
		{
			Debug.LogError("-------- Config hash " + parName + " is null");
			return null;
		}
		if (!hash.Contains(parName))
		{
			Debug.LogError("-------- Config hash " + parName + " is null");
			return null;
		}
		return (Hashtable)Boo.Lang.Runtime.RuntimeServices.Coerce(hash[parName], typeof(Hashtable));
	}

	public Hashtable GetSettingsHash(string parName)
	{
		Hashtable hash = GetSettings();
		if (hash == null)
		{
			Debug.LogError("-------- Settings hash " + parName + " is null");
			return null;
		}
		if (!hash.Contains(parName))
		{
			Debug.LogError("-------- Settings hash " + parName + " is null");
			return null;
		}
		return (Hashtable)Boo.Lang.Runtime.RuntimeServices.Coerce(hash[parName], typeof(Hashtable));
	}

	/// <summary>
	/// For an existing key, the old value is first cleared as a nested hashtable and then destroyed
	/// as a Unity object; whichever conversion does not fit throws, and the empty catches skip it,
	/// so plain values are simply replaced.
	/// </summary>
	public void SetConfig(string parName, object par)
	{
		Hashtable hash = GetConfig();
		if (hash == null)
		{
			return;
		}
		if (hash.Contains(parName))
		{
			object tempObj = hash[parName];
			try
			{
				ClearHash((Hashtable)Boo.Lang.Runtime.RuntimeServices.Coerce(tempObj, typeof(Hashtable)));
			}
			catch (Exception)
			{
			}
			try
			{
				UnityEngine.Object.Destroy((UnityEngine.Object)Boo.Lang.Runtime.RuntimeServices.Coerce(tempObj, typeof(UnityEngine.Object)));
			}
			catch (Exception)
			{
			}
			// Both branches store par, so the key ends up holding it either way.
			if (hash.Contains(parName))
			{
				hash[parName] = par;
			}
			else
			{
				hash.Add(parName, par);
			}
			return;
		}
		hash.Add(parName, par);
	}

	/// <summary>
	/// Same replacement steps as SetConfig, applied to the Settings table.
	/// </summary>
	public void SetSettings(string parName, object par)
	{
		Hashtable hash = GetSettings();
		if (hash == null)
		{
			return;
		}
		if (hash.Contains(parName))
		{
			object tempObj = hash[parName];
			try
			{
				ClearHash((Hashtable)Boo.Lang.Runtime.RuntimeServices.Coerce(tempObj, typeof(Hashtable)));
			}
			catch (Exception)
			{
			}
			try
			{
				UnityEngine.Object.Destroy((UnityEngine.Object)Boo.Lang.Runtime.RuntimeServices.Coerce(tempObj, typeof(UnityEngine.Object)));
			}
			catch (Exception)
			{
			}
			if (hash.Contains(parName))
			{
				hash[parName] = par;
			}
			else
			{
				hash.Add(parName, par);
			}
			return;
		}
		hash.Add(parName, par);
	}

	/// <summary>
	/// Get logs an error for a missing Company entry; a null value then yields an empty string.
	/// </summary>
	public string Company()
	{
		object company = Get("Company");
		string result;
		if (Boo.Lang.Runtime.RuntimeServices.ToBool(company))
		{
			result = (string)Boo.Lang.Runtime.RuntimeServices.Coerce(company, typeof(string));
		}
		else
		{
			result = string.Empty;
		}
		return result;
	}

	public string Game()
	{
		object game = Get("Game");
		string result;
		if (Boo.Lang.Runtime.RuntimeServices.ToBool(game))
		{
			result = (string)Boo.Lang.Runtime.RuntimeServices.Coerce(game, typeof(string));
		}
		else
		{
			result = string.Empty;
		}
		return result;
	}

	public PlayerProp Player()
	{
		return (PlayerProp)Boo.Lang.Runtime.RuntimeServices.Coerce(Get("PlayerProp"), typeof(PlayerProp));
	}

	/// <summary>
	/// A null entry gives 0 after Get logs its error; otherwise the value must unbox as an int.
	/// </summary>
	public int GetInt(string objname)
	{
		object val = Get(objname);
		int result;
		if (Boo.Lang.Runtime.RuntimeServices.ToBool(val))
		{
			result = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(val);
		}
		else
		{
			result = 0;
		}
		return result;
	}

	public float GetFloat(string objname)
	{
		object val = Get(objname);
		float result;
		if (Boo.Lang.Runtime.RuntimeServices.ToBool(val))
		{
			result = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(val);
		}
		else
		{
			result = 0f;
		}
		return result;
	}

	public bool GetBoolean(string objname)
	{
		object val = Get(objname);
		bool result;
		if (Boo.Lang.Runtime.RuntimeServices.ToBool(val))
		{
			result = Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(val);
		}
		else
		{
			result = false;
		}
		return result;
	}

	public string GetString(string objname)
	{
		object val = Get(objname);
		string result;
		if (Boo.Lang.Runtime.RuntimeServices.ToBool(val))
		{
			result = (string)Boo.Lang.Runtime.RuntimeServices.Coerce(val, typeof(string));
		}
		else
		{
			result = string.Empty;
		}
		return result;
	}

	public UnityScript.Lang.Array GetArray(string objname)
	{
		return (UnityScript.Lang.Array)Boo.Lang.Runtime.RuntimeServices.Coerce(Get(objname), typeof(UnityScript.Lang.Array));
	}

	public Hashtable GetHashtable(string objname)
	{
		return (Hashtable)Boo.Lang.Runtime.RuntimeServices.Coerce(Get(objname), typeof(Hashtable));
	}

	public FpsCounter GetFC(string objname)
	{
		return (FpsCounter)Boo.Lang.Runtime.RuntimeServices.Coerce(Get(objname), typeof(FpsCounter));
	}

	/// <summary>
	/// Keys of the MusicObjects table are GameObjects and values are names of SoundElement entries;
	/// each object's volume is vol scaled by that element's ratio, e.g. vol 0.8 with ratio 0.5
	/// gives 0.4.
	/// </summary>
	public void SetMusicVolume(float vol)
	{
		Hashtable h = GetHashtable("MusicObjects");
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(h.Keys);
		while (enumerator.MoveNext())
		{
			GameObject go = (GameObject)Boo.Lang.Runtime.RuntimeServices.Coerce(enumerator.Current, typeof(GameObject));
			SoundElement SE = GetSE((string)Boo.Lang.Runtime.RuntimeServices.Coerce(h[go], typeof(string)));
			UnityRuntimeServices.Update(enumerator, go);
			go.audio.volume = vol * SE.ratio;
			UnityRuntimeServices.Update(enumerator, go);
		}
	}

	/// <summary>
	/// Recurses into nested hashtables first, then tries to destroy each value as a Unity object,
	/// ignoring values that are not. The table is emptied only after the loop, since changing a
	/// Hashtable while enumerating its keys invalidates the enumerator.
	/// </summary>
	public void ClearHash(Hashtable hash)
	{
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(hash.Keys);
		while (enumerator.MoveNext())
		{
			object o = enumerator.Current;
			object tempObj = hash[o];
			UnityRuntimeServices.Update(enumerator, o);
			if (tempObj != null)
			{
				if (UnityRuntimeServices.GetTypeOf(tempObj) == typeof(Hashtable))
				{
					ClearHash(tempObj as Hashtable);
				}
				try
				{
					UnityEngine.Object.Destroy((UnityEngine.Object)Boo.Lang.Runtime.RuntimeServices.Coerce(tempObj, typeof(UnityEngine.Object)));
				}
				catch (Exception)
				{
				}
			}
		}
		hash.Clear();
	}

	/// <summary>
	/// Moves _current by _speedup divided by the signed remaining distance, so steps grow as the
	/// target nears: from 0 toward 10 with _speedup 2 it moves to 0.2. The result is then
	/// multiplied by _minus, so -1 gives -0.2; at the target only that multiplication applies.
	/// </summary>
	public float Accelerate(float _current, float _destination, float _speedup, int _minus)
	{
		if (_destination - _current != 0f)
		{
			_current += _speedup / (_destination - _current);
		}
		_current *= (float)_minus;
		return _current;
	}

	public float Accelerate(float _current, float _destination, float _speedup)
	{
		return Accelerate(_current, _destination, _speedup, 1);
	}

	/// <summary>
	/// Positive step size matching Accelerate: 2 / |10 - 0| = 0.2; returns 0 at the target.
	/// </summary>
	public float AccelerateOffset(float _current, float _destination, float _speedup)
	{
		float result;
		if (_destination - _current != 0f)
		{
			result = _speedup / Mathf.Abs(_destination - _current);
		}
		else
		{
			result = 0f;
		}
		return result;
	}

	/// <summary>
	/// Covers 1/_speedup of the remaining distance each call, so steps shrink near the target: 0
	/// toward 10 with _speedup 4 gives 2.5, then 4.375. The result is then multiplied by _minus.
	/// </summary>
	public float Decelerate(float _current, float _destination, float _speedup, int _minus)
	{
		_current += (_destination - _current) / _speedup;
		_current *= (float)_minus;
		return _current;
	}

	public float Decelerate(float _current, float _destination, float _speedup)
	{
		return Decelerate(_current, _destination, _speedup, 1);
	}

	/// <summary>
	/// Positive step Decelerate would take: |10 - 0| / 4 = 2.5.
	/// </summary>
	public float DecelerateOffset(float _current, float _destination, float _speedup)
	{
		float ret = Mathf.Abs(_destination - _current) / _speedup;
		return ret;
	}

	/// <summary>
	/// Parents the new text to _anchor at its origin with unit scale, then stretches only x by
	/// _ratio, so 0.5 halves the width. The font comes from the registry's GameFont entry.
	/// </summary>
	public GameObject CreateText(string _name, GameObject _anchor, float _size, float _ratio, string _text)
	{
		GameObject go = new SpriteText(_name, false);
		go.transform.parent = _anchor.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		SpriteTextMesh stm = (SpriteTextMesh) go.GetComponent("SpriteTextMesh");
		stm.CharacterSize = _size;
		Vector3 scale = go.transform.localScale;
		scale.x = go.transform.localScale.x * _ratio;
		go.transform.localScale = scale;
		stm.SpriteFont = I().GetGF();
		stm.Text = _text;
		return go;
	}

	/// <summary>
	/// If no object has that name, Find returns null and the overload below returns without change.
	/// </summary>
	public void SetText(string _name, string _text)
	{
		GameObject tx = GameObject.Find(_name);
		SetText(tx, _text);
	}

	public void SetText(GameObject _tx, string _text)
	{
		if (!_tx)
		{
			return;
		}
		SpriteTextMesh stm = _tx.GetComponent("SpriteTextMesh") as SpriteTextMesh;
		stm.Text = _text;
		// After the text changes, the old MeshCollider is removed at once with DestroyImmediate
		// and a new one added, so the collider is rebuilt from the current mesh; objects without a
		// collider are left without one.
		MeshCollider mc = (MeshCollider) _tx.GetComponent("MeshCollider");
		if (!mc)
		{
			return;
		}
		UnityEngine.Object.DestroyImmediate(mc);
		_tx.AddComponent("MeshCollider");
	}

	/// <summary>
	/// Also sets the text bounds, x as width and y as height, before rebuilding the collider.
	/// </summary>
	public void SetText(GameObject _tx, string _text, Vector2 _textBounds)
	{
		if (!_tx)
		{
			return;
		}
		SpriteTextMesh stm = _tx.GetComponent("SpriteTextMesh") as SpriteTextMesh;
		stm.Text = _text;
		stm.TextBoundsWidth = _textBounds.x;
		stm.TextBoundsHeight = _textBounds.y;
		MeshCollider mc = (MeshCollider) _tx.GetComponent("MeshCollider");
		if (!mc)
		{
			return;
		}
		UnityEngine.Object.DestroyImmediate(mc);
		_tx.AddComponent("MeshCollider");
	}

	public void SetText(GameObject _tx, string _text, Vector2 _textBounds, float maxCharSize)
	{
		if (!_tx)
		{
			return;
		}
		SpriteTextMesh stm = _tx.GetComponent("SpriteTextMesh") as SpriteTextMesh;
		stm.Text = _text;
		stm.TextBoundsWidth = _textBounds.x;
		stm.TextBoundsHeight = _textBounds.y;
		// Only lowers the size: a character size of 1 with maxCharSize 0.5 becomes 0.5, while 0.3
		// stays 0.3.
		if (stm.CharacterSize > maxCharSize)
		{
			stm.CharacterSize = maxCharSize;
		}
		MeshCollider mc = (MeshCollider) _tx.GetComponent("MeshCollider");
		if (!mc)
		{
			return;
		}
		UnityEngine.Object.DestroyImmediate(mc);
		_tx.AddComponent("MeshCollider");
	}

	/// <summary>
	/// Places the text at goanchor's world position under goparent, sets its scale one axis at a
	/// time and then shifts it by a fixed offset; the text starts empty and centred on its anchor.
	/// </summary>
	public GameObject CreateLevelNum(GameObject goparent, GameObject goanchor)
	{
		GameObject go = new SpriteText("LevelNum", false);
		go.transform.parent = goparent.transform;
		go.transform.position = goanchor.transform.position;
		Vector3 scale = go.transform.localScale;
		scale.x = 0.19f;
		go.transform.localScale = scale;
		scale = go.transform.localScale;
		scale.y = 0.6f;
		go.transform.localScale = scale;
		scale = go.transform.localScale;
		scale.z = 1f;
		go.transform.localScale = scale;
		go.transform.position = go.transform.position + new Vector3(0.61766f, 0.017294f * -1f, 0f);
		SpriteTextMesh stm = (SpriteTextMesh) go.GetComponent("SpriteTextMesh");
		stm.CharacterSize = 0.7f;
		stm.LetterSpacing = 0.04f * -1f;
		stm.SpriteFont = I().GetGF();
		stm.Text = string.Empty;
		stm.Anchor = TextAnchor.MiddleCenter;
		stm.Alignment = TextAlignment.Left;
		return go;
	}

	/// <summary>
	/// In the editor the stamp is Time.time, seconds since play started; in builds it is the local
	/// wall-clock time. The leading spaces pad the log line.
	/// </summary>
	public string DateTimeStr()
	{
		string result;
		if (Application.isEditor)
		{
			result = "                                  [" + Time.time + "] ";
		}
		else
		{
			result = "                                  [" + DateTime.Now.ToString() + "] ";
		}
		return result;
	}

	/// <summary>
	/// Seventeen digits from year down to milliseconds, so codes sort in time order as plain
	/// strings.
	/// </summary>
	public string DateTimeCode()
	{
		return DateTime.Now.ToString("yyyyMMddHHmmssfff");
	}

	/// <summary>
	/// Prefixes each line with one '&gt;' per nesting level, so level 2 gives '&gt;&gt;'. Nested
	/// hashtables are recursed into even with logging off, though nothing is printed then.
	/// </summary>
	public void DebugHashRecursive(Hashtable hash, int hashlevel)
	{
		string spaceStr = string.Empty;
		int j = 0;
		while (j < hashlevel)
		{
			spaceStr += ">";
			j = checked(j + 1);
		}
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(hash.Keys);
		while (enumerator.MoveNext())
		{
			object key = enumerator.Current;
			if (UnityRuntimeServices.GetTypeOf(hash[key]) == typeof(Hashtable))
			{
				if (Stat.isLog)
				{
					Debug.Log(spaceStr + key + " - Subhash:");
					UnityRuntimeServices.Update(enumerator, key);
				}
				DebugHashRecursive((Hashtable) hash[key], checked(hashlevel + 1));
				UnityRuntimeServices.Update(enumerator, key);
			}
			else if (Stat.isLog)
			{
				Debug.Log(spaceStr + " " + key + " : " + hash[key]);
				UnityRuntimeServices.Update(enumerator, key);
			}
		}
	}

	public void DebugHash(Hashtable hash)
	{
		if (Stat.isLog)
		{
			Debug.Log("=== Debugging hashtable: ===");
		}
		DebugHashRecursive(hash, 0);
	}

	/// <summary>
	/// Reading material gives this renderer its own material instance, so the alpha change affects
	/// this object only; objects without a renderer are skipped.
	/// </summary>
	public void SetAlpha(GameObject obj, float alpha)
	{
		Renderer rdr = obj.renderer;
		if (!rdr)
		{
			return;
		}
		Color color = rdr.material.color;
		color.a = alpha;
		rdr.material.color = color;
	}

	public void SetMatColor(GameObject obj, Color matcolor)
	{
		Renderer rdr = obj.renderer;
		if (!rdr)
		{
			return;
		}
		rdr.material.color = matcolor;
	}

	/// <summary>
	/// Opens the link through Application.OpenURL and also asks the hosting web page to run
	/// window.open with it.
	/// </summary>
	public void GoToURL(string url)
	{
		Application.OpenURL(url);
		Application.ExternalCall("window.open", new object[]
		{
			url
		});
	}

	/// <summary>
	/// Appends the current Time.time in brackets; does nothing unless Stat.isLog is set.
	/// </summary>
	public void LogWithGameTime(string msg)
	{
		if (!Stat.isLog)
		{
			return;
		}
		Debug.Log(msg + " [" + Time.time + "]");
	}

	public void Main()
	{
	}
}
