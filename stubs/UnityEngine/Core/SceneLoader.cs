// Stand-ins for scene loading (Application.LoadLevel*), UnityEngine.Application and
// UnityEngine.Resources. The game's scenes and prefabs are not here: each scene is a plain
// object list in Scenes/<name>.txt and each prefab one in Resources/<path>.prefab, one object a
// line: `[!]path [@x,y,z] [*sx,sy,sz] [#tag] [: Component Component(arg,...) ...]`
// (`!` = starts inactive; args are clip names for Animation, else field=value). Every listed
// object is a blank placeholder: a MeshFilter with a unit quad and a MeshRenderer with a white
// material, plus the components named.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	internal static class SceneLoader
	{
		private static readonly List<KeyValuePair<string, bool>> pending = new List<KeyValuePair<string, bool>>();
		internal static int loadedLevel;
		internal static string loadedLevelName = "";

		internal static void Queue(string scene, bool additive)
		{
			pending.Add(new KeyValuePair<string, bool>(scene, additive));
		}

		internal static void RunPendingLoads()
		{
			while (pending.Count > 0)
			{
				KeyValuePair<string, bool> p = pending[0];
				pending.RemoveAt(0);
				Load(p.Key, p.Value);
			}
		}

		internal static string SceneName(int index)
		{
			return index >= 0 && index < Engine.scenes.Length ? Engine.scenes[index] : null;
		}

		internal static void Load(string scene, bool additive)
		{
			string file = Path.Combine(Engine.root, "Scenes", scene + ".txt");
			if (!File.Exists(file))
			{
				Debug.LogError("Level '" + scene + "' couldn't be loaded because it is not in the build settings.");
				return;
			}
			if (!additive)
				foreach (GameObject g in new List<GameObject>(Engine.Objects()))
					if (g.transform.parent == null) Engine.DestroyNow(g);
			loadedLevel = Array.IndexOf(Engine.scenes, scene);
			loadedLevelName = scene;
			Engine.building = true;
			List<GameObject> made;
			try
			{
				made = Build(File.ReadAllLines(file), null);
			}
			finally
			{
				Engine.building = false;
			}
			Engine.AwakeAll(made);
		}

		/// <summary>Builds the objects of a list; with a root, paths are relative to it.</summary>
		internal static List<GameObject> Build(string[] lines, GameObject root)
		{
			Dictionary<string, GameObject> byPath = new Dictionary<string, GameObject>();
			List<GameObject> made = new List<GameObject>();
			List<Action> late = new List<Action>();
			if (root != null)
			{
				byPath["."] = root;
				made.Add(root);
			}
			foreach (string raw in lines)
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("//") || line.StartsWith("#")) continue;
				string head = line, tail = "";
				int colon = line.IndexOf(" :");
				if (line.StartsWith(":")) { head = "."; tail = line.Substring(1); }
				else if (colon >= 0) { head = line.Substring(0, colon); tail = line.Substring(colon + 2); }
				string[] words = head.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				string path = words[0];
				bool inactive = path.StartsWith("!");
				if (inactive) path = path.Substring(1);
				GameObject g = Get(path, byPath, made, root);
				for (int i = 1; i < words.Length; i++)
				{
					string w = words[i];
					if (w.StartsWith("@")) g.transform.localPosition = ParseVector(w.Substring(1));
					else if (w.StartsWith("*")) g.transform.localScale = ParseVector(w.Substring(1));
					else if (w.StartsWith("#")) g.tag = w.Substring(1);
				}
				foreach (string comp in tail.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
					AddListed(g, comp, byPath, late);
				if (inactive) g.active = false;
			}
			foreach (Action a in late) a();
			return made;
		}

		private static GameObject Get(string path, Dictionary<string, GameObject> byPath, List<GameObject> made, GameObject root)
		{
			GameObject g;
			if (byPath.TryGetValue(path, out g)) return g;
			int slash = path.LastIndexOf('/');
			GameObject parent = slash >= 0 ? Get(path.Substring(0, slash), byPath, made, root) : root;
			g = Placeholder(slash >= 0 ? path.Substring(slash + 1) : path);
			if (parent != null) g.transform.SetParentRaw(parent.transform);
			byPath[path] = g;
			made.Add(g);
			return g;
		}

		internal static GameObject Placeholder(string name)
		{
			GameObject g = new GameObject(name);
			((MeshFilter)g.AddComponent(typeof(MeshFilter))).sharedMesh = PlaceholderMesh(1f, false);
			((Renderer)g.AddComponent(typeof(MeshRenderer))).sharedMaterial = BlankMaterial();
			return g;
		}

		/// <summary>Missing art: a white material with a blank 1x1 texture of its own.</summary>
		internal static Material BlankMaterial()
		{
			Material m = new Material(Shader.Find("Diffuse"));
			m.mainTexture = new Texture2D(1, 1);
			return m;
		}

		/// <summary>A unit quad in the XY plane facing -Z (a Plane primitive lies in XZ).</summary>
		internal static Mesh PlaceholderMesh(float size, bool xz)
		{
			float h = size * 0.5f;
			Mesh m = new Mesh();
			m.vertices = xz
				? new[] { new Vector3(-h, 0, -h), new Vector3(-h, 0, h), new Vector3(h, 0, h), new Vector3(h, 0, -h) }
				: new[] { new Vector3(-h, -h, 0), new Vector3(-h, h, 0), new Vector3(h, h, 0), new Vector3(h, -h, 0) };
			m.uv = new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
			m.triangles = new[] { 0, 1, 2, 2, 3, 0 };
			return m;
		}

		private static void AddListed(GameObject g, string spec, Dictionary<string, GameObject> byPath, List<Action> late)
		{
			string name = spec, args = null;
			int open = spec.IndexOf('(');
			if (open >= 0)
			{
				name = spec.Substring(0, open);
				args = spec.Substring(open + 1).TrimEnd(')');
			}
			Type t = Engine.FindComponentType(name);
			if (t == null)
			{
				Debug.LogError("Scene list: unknown component " + name + " on " + g.name);
				return;
			}
			Component c = g.GetComponent(t);
			if (c == null || c.GetType() != t) c = g.AddComponent(t);
			if (string.IsNullOrEmpty(args)) return;
			foreach (string arg in args.Split(','))
			{
				int eq = arg.IndexOf('=');
				if (eq < 0 && c is Animation)
				{
					string[] clip = arg.Split(':');
					((Animation)c).EngineAddClip(clip[0], clip.Length > 1 ? ParseFloat(clip[1]) : 1f);
					continue;
				}
				if (eq < 0) continue;
				string field = arg.Substring(0, eq), value = arg.Substring(eq + 1);
				Component target = c;
				late.Add(() => SetMember(target, field, value, byPath));
			}
		}

		private static void SetMember(Component c, string member, string value, Dictionary<string, GameObject> byPath)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			FieldInfo f = c.GetType().GetField(member, flags);
			PropertyInfo p = f == null ? c.GetType().GetProperty(member, flags) : null;
			Type type = f != null ? f.FieldType : p != null ? p.PropertyType : null;
			if (type == null)
			{
				Debug.LogError("Scene list: " + c.GetType().Name + " has no member " + member);
				return;
			}
			object v = ParseValue(type, value, byPath);
			if (f != null) f.SetValue(c, v);
			else p.SetValue(c, v);
		}

		private static object ParseValue(Type type, string value, Dictionary<string, GameObject> byPath)
		{
			if (type == typeof(string)) return value;
			if (type == typeof(bool)) return value == "true" || value == "1";
			if (type == typeof(int)) return int.Parse(value, CultureInfo.InvariantCulture);
			if (type == typeof(float)) return ParseFloat(value);
			if (type.IsEnum) return Enum.Parse(type, value);
			if (type == typeof(Vector3)) return ParseVector(value.Replace(';', ','));
			if (typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject g;
				if (!byPath.TryGetValue(value, out g)) g = Engine.FindAny(value);
				if (g == null) return null;
				return type == typeof(GameObject) ? (object)g : g.GetComponent(type);
			}
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		private static float ParseFloat(string s)
		{
			return float.Parse(s, CultureInfo.InvariantCulture);
		}

		private static Vector3 ParseVector(string s)
		{
			string[] p = s.Split(',');
			return new Vector3(ParseFloat(p[0]), p.Length > 1 ? ParseFloat(p[1]) : 0f, p.Length > 2 ? ParseFloat(p[2]) : 0f);
		}
	}

	public static class Application
	{
		/// <summary>
		/// Unity points dataPath at the player's own data folder; this stub uses a Data folder
		/// under Engine.root, made absolute.
		/// </summary>
		public static string dataPath { get { return Path.Combine(Path.GetFullPath(Engine.root), "Data"); } }
		/// <summary>
		/// These values are fixed: the game always reports a Linux standalone player that is
		/// playing outside the editor, whereas Unity reports the platform it really runs on.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static int loadedLevel { get { return SceneLoader.loadedLevel; } }
		public static string loadedLevelName { get { return SceneLoader.loadedLevelName; } }

		public static void Quit() { Engine.quitRequested = true; }
		public static void CancelQuit() { Engine.quitCancelled = true; }

		public static void LoadLevel(int index) { SceneLoader.Queue(SceneLoader.SceneName(index), false); }
		public static void LoadLevel(string name) { SceneLoader.Queue(name, false); }
		public static void LoadLevelAdditive(int index) { SceneLoader.Queue(SceneLoader.SceneName(index), true); }
		public static void LoadLevelAdditive(string name) { SceneLoader.Queue(name, true); }

		/// <summary>No browser here: the call is printed.</summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL(" + url + ")"); }

		/// <summary>
		/// Unity calls a function of the hosting web page from the web player; this stub only logs
		/// the function name and its arguments.
		/// </summary>
		public static void ExternalCall(string functionName, params object[] args)
		{
			Debug.Log("Application.ExternalCall(" + functionName + ", " + string.Join(", ", Array.ConvertAll(args, a => "" + a)) + ")");
		}
	}

	public static class Resources
	{
		private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		/// <summary>Reads Resources/&lt;path&gt;.&lt;ext&gt;; the type comes from the extension. Missing: null.</summary>
		public static Object Load(string path, Type type)
		{
			Object o;
			// The cache is keyed by path alone and keeps the first matching file found, whatever
			// its type. If two files share a stem, such as a .png and a .wav, a later call asking
			// for the other type gets null, whereas Unity picks the asset of the requested type.
			if (!cache.TryGetValue(path, out o))
			{
				o = Read(path);
				cache[path] = o;
			}
			return o != null && type.IsInstanceOfType(o) ? o : null;
		}

		private static Object Read(string path)
		{
			string full = Path.Combine(Engine.root, "Resources", path);
			string dir = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir, stem + ".*"))
			{
				if (Path.GetFileNameWithoutExtension(file) != stem) continue;
				Object o = ReadFile(file, stem);
				if (o != null) return o;
			}
			return null;
		}

		private static Object ReadFile(string file, string stem)
		{
			byte[] data = File.ReadAllBytes(file);
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".prefab":
					Engine.assetMode = true;
					try
					{
						GameObject root = SceneLoader.Placeholder(stem);
						SceneLoader.Build(File.ReadAllLines(file), root);
						return root;
					}
					finally
					{
						Engine.assetMode = false;
					}
				case ".mat":
					// The .mat file's contents are ignored and a blank white material is returned,
					// unlike Unity, which loads the material's shader and properties.
					Material mat = SceneLoader.BlankMaterial();
					mat.name = stem;
					return mat;
				case ".png":
				case ".jpg":
				case ".jpeg":
					Texture2D t = new Texture2D(1, 1);
					t.LoadImage(data);
					t.name = stem;
					return t;
				case ".wav":
				case ".ogg":
				case ".mp3":
					return new AudioClip(stem, WavLength(data));
				case ".fontsettings":
				// The font data is not read: only an empty Font carrying the stem as its name is
				// made, unlike Unity, which imports the font.
				case ".ttf":
					return new Font { name = stem };
			}
			// Any other extension, such as .txt, gives null here, whereas Unity returns a
			// TextAsset for a text file.
			return null;
		}

		/// <summary>The length of a PCM WAV file; one second for anything else (a blank placeholder).</summary>
		private static float WavLength(byte[] d)
		{
			if (d.Length < 44 || d[0] != 'R' || d[8] != 'W') return 1f;
			int byteRate = BitConverter.ToInt32(d, 28);
			return byteRate > 0 ? (d.Length - 44) / (float)byteRate : 1f;
		}
	}
}
