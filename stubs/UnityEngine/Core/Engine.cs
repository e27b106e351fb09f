// The frame loop of the engine stand-in: object registry, script messages (Awake, OnEnable,
// Start, Update, ...), coroutines, Invoke, deferred Destroy, scene loading and the host's input.
// Headless: nothing is drawn; game time advances by a fixed step each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static bool assetMode;
		/// <summary>True while a scene list is built: its scripts wake after all fields are set.</summary>
		internal static bool building;
		private static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		private static readonly List<Tuple<MonoBehaviour, string, double>> invokes = new List<Tuple<MonoBehaviour, string, double>>();
		private static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
		private static readonly Dictionary<Tuple<Type, string>, MethodInfo[]> methodCache = new Dictionary<Tuple<Type, string>, MethodInfo[]>();
		private static double now;
		internal static bool quitRequested, quitCancelled;

		/// <summary>The folder that holds Load/, Scenes/ and Resources/.</summary>
		public static string root = ".";
		/// <summary>The scenes in build order.</summary>
		public static string[] scenes = new string[0];
		/// <summary>True once Application.Quit went through.</summary>
		public static bool hasQuit;

		internal static void Register(GameObject g)
		{
			objects.Add(g);
		}

		internal static IEnumerable<GameObject> Objects()
		{
			for (int i = 0; i < objects.Count; i++)
				if (!objects[i].destroyed) yield return objects[i];
		}

		internal static IEnumerable<T> All<T>() where T : Component
		{
			foreach (GameObject g in objects.ToArray())
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray())
					if (c is T && c.EngineLive) yield return (T)c;
			}
		}

		internal static Type FindComponentType(string name)
		{
			Type t;
			if (typeCache.TryGetValue(name, out t)) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
				foreach (Type x in types)
					if ((x.Name == name || x.FullName == name) && typeof(Component).IsAssignableFrom(x) && !x.IsAbstract) t = x;
				if (t != null) break;
			}
			typeCache[name] = t;
			return t;
		}

		// ---- messages -------------------------------------------------------------------------

		private static MethodInfo[] Methods(Type type, string name)
		{
			Tuple<Type, string> key = Tuple.Create(type, name);
			MethodInfo[] found;
			if (methodCache.TryGetValue(key, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
			found = list.ToArray();
			methodCache[key] = found;
			return found;
		}

		internal static bool HasMethod(Component c, string name)
		{
			return Methods(c.GetType(), name).Length > 0;
		}

		/// <summary>Calls a script method by name with Unity's SendMessage rules: a one-parameter
		/// form takes the value, a parameterless form is called without it.</summary>
		internal static object CallMethod(Component target, string name, object value, bool pass)
		{
			MethodInfo[] ms = Methods(target.GetType(), name);
			if (ms.Length == 0) return null;
			MethodInfo pick = null;
			foreach (MethodInfo m in ms)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) { pick = m; break; }
			}
			if (pick == null) pick = ms.FirstOrDefault(m => m.GetParameters().Length == 0) ?? ms[0];
			object[] args = pick.GetParameters().Length == 1 ? new object[] { Convert1(value, pick.GetParameters()[0].ParameterType) } : new object[0];
			try
			{
				return pick.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		private static object Convert1(object value, Type t)
		{
			if (value == null || t.IsInstanceOfType(value)) return value;
			try { return Convert.ChangeType(value, t); }
			catch (Exception) { return value; }
		}

		/// <summary>SendMessage: every script on the object that has the method gets it.</summary>
		internal static bool Send(GameObject g, string name, object value)
		{
			bool got = false;
			foreach (Component c in g.components.ToArray())
			{
				if (c.destroyed || !(c is MonoBehaviour) || !HasMethod(c, name)) continue;
				got = true;
				Deliver((MonoBehaviour)c, name, value);
			}
			return got;
		}

		private static void Deliver(MonoBehaviour mb, string name, object value)
		{
			// Any message method that returns IEnumerator is run as a coroutine here, Awake
			// included, though in Unity Awake cannot be a coroutine.
			IEnumerator e = CallMethod(mb, name, value, true) as IEnumerator;
			if (e != null) StartCoroutine(mb, e, null);
		}

		private static void Call(MonoBehaviour mb, Action a)
		{
			try
			{
				a();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		private static void Resolve(MonoBehaviour mb)
		{
			if (mb.callsResolved) return;
			mb.callsResolved = true;
			mb.updateCall = Bind(mb, "Update");
			mb.fixedUpdateCall = Bind(mb, "FixedUpdate");
			mb.lateUpdateCall = Bind(mb, "LateUpdate");
			mb.guiCall = Bind(mb, "OnGUI");
		}

		private static Action Bind(MonoBehaviour mb, string name)
		{
			MethodInfo m = Methods(mb.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
			if (m == null) return null;
			if (m.ReturnType == typeof(void)) return (Action)Delegate.CreateDelegate(typeof(Action), mb, m);
			// An Update, FixedUpdate, LateUpdate or OnGUI that returns IEnumerator starts a new
			// coroutine on every call here; Unity does not run these messages as coroutines and
			// logs an error for them instead.
			return () => Deliver(mb, name, null);
		}

		// ---- life cycle -----------------------------------------------------------------------

		private static void Awake(MonoBehaviour mb)
		{
			if (mb.awoken) return;
			mb.awoken = true;
			Deliver(mb, "Awake", null);
		}

		private static void Enable(MonoBehaviour mb)
		{
			if (mb.destroyed) return;
			Deliver(mb, "OnEnable", null);
			if (!mb.started && !mb.startQueued)
			{
				mb.startQueued = true;
				startQueue.Add(mb);
			}
		}

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || !c.go.activeInHierarchy) return;
			Awake(mb);
			if (mb.enabled && !mb.destroyed && c.go.activeInHierarchy) Enable(mb);
		}

		/// <summary>Wakes the scripts of freshly loaded objects, in the order they were listed.</summary>
		internal static void AwakeAll(List<GameObject> loaded)
		{
			List<MonoBehaviour> all = new List<MonoBehaviour>();
			foreach (GameObject g in loaded)
				if (g.activeInHierarchy)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour) all.Add((MonoBehaviour)c);
			foreach (MonoBehaviour mb in all)
			{
				if (mb.destroyed || !mb.go.activeInHierarchy) continue;
				Awake(mb);
				if (mb.enabled && !mb.destroyed && mb.go.activeInHierarchy) Enable(mb);
			}
		}

		internal static void ActiveChanged(GameObject g, bool state)
		{
			foreach (Component c in g.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				if (state)
				{
					Awake(mb);
					if (mb.enabled && g.activeInHierarchy) Enable(mb);
				}
				else
				{
					if (mb.awoken && mb.enabled) Deliver(mb, "OnDisable", null);
					StopCoroutines(mb, null);
				}
			}
		}

		internal static void EnableChanged(Behaviour b, bool state)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null) return;
			if (state)
			{
				Awake(mb);
				Enable(mb);
			}
			else if (mb.awoken) Deliver(mb, "OnDisable", null);
		}

		private static void RunStarts()
		{
			while (startQueue.Count > 0)
			{
				MonoBehaviour[] batch = startQueue.ToArray();
				startQueue.Clear();
				foreach (MonoBehaviour mb in batch)
				{
					mb.startQueued = false;
					if (mb.started || !mb.EngineLive) continue;
					mb.started = true;
					Deliver(mb, "Start", null);
				}
			}
		}

		// ---- coroutines -----------------------------------------------------------------------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!owner || !owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + (owner != null && owner.go != null ? owner.go.name : "") + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.routine = routine;
			co.owner = owner;
			co.methodName = name;
			coroutines.Add(co);
			Step(co);
			return co;
		}

		private static void Step(Coroutine co)
		{
			if (co.done) return;
			object cur;
			try
			{
				if (!co.routine.MoveNext())
				{
					Finish(co);
					return;
				}
				cur = co.routine.Current;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				Finish(co);
				return;
			}
			co.waitingFor = null;
			co.endOfFrame = false;
			co.wakeFrame = Time.frames + 1;
			co.wakeAt = 0;
			if (cur is WaitForSeconds) co.wakeAt = now + ((WaitForSeconds)cur).seconds - 1e-5;
			else if (cur is WaitForEndOfFrame) co.endOfFrame = true;
			else if (cur is Coroutine && !((Coroutine)cur).done)
			{
				co.waitingFor = (Coroutine)cur;
				co.waitingFor.parent = co;
			}
		}

		private static void Finish(Coroutine co)
		{
			co.done = true;
			Coroutine p = co.parent;
			if (p != null && !p.done && p.waitingFor == co)
			{
				p.waitingFor = null;
				Step(p);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == (object)owner && (name == null || co.methodName == name)) co.done = true;
		}

		private static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || co.waitingFor != null || co.endOfFrame != endOfFrame) continue;
				if (!endOfFrame && (Time.frames < co.wakeFrame || now < co.wakeAt)) continue;
				if (!co.owner || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
				Step(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void Invoke(MonoBehaviour mb, string name, float time)
		{
			invokes.Add(Tuple.Create(mb, name, now + time - 1e-5));
		}

		// ---- destruction ----------------------------------------------------------------------

		internal static void ScheduleDestroy(Object obj, double time)
		{
			destroyQueue.Add(new KeyValuePair<Object, double>(obj, time));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject g = obj as GameObject;
			Component c = obj as Component;
			if (g != null)
			{
				foreach (Transform child in g.transform.Children()) DestroyNow(child.gameObject);
				for (int i = g.components.Count - 1; i >= 1; i--) DestroyComponent(g.components[i]);
				g.transform.SetParentRaw(null);
				g.transform.destroyed = true;
				g.destroyed = true;
				g.EngineOnDestroy();
			}
			else if (c != null)
			{
				if (c is Transform) DestroyNow(c.go);
				else DestroyComponent(c);
			}
			else
			{
				obj.destroyed = true;
				obj.EngineOnDestroy();
			}
		}

		private static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.awoken)
			{
				if (mb.enabled && c.go.activeInHierarchy) Deliver(mb, "OnDisable", null);
				Deliver(mb, "OnDestroy", null);
			}
			if (mb != null) StopCoroutines(mb, null);
			c.destroyed = true;
			c.go.components.Remove(c);
			c.EngineOnDestroy();
		}

		private static void RunDestroys()
		{
			if (destroyQueue.Count == 0) return;
			List<KeyValuePair<Object, double>> due = destroyQueue.Where(kv => kv.Value <= now + 1e-5).ToList();
			destroyQueue.RemoveAll(kv => kv.Value <= now + 1e-5);
			foreach (KeyValuePair<Object, double> kv in due) DestroyNow(kv.Key);
			objects.RemoveAll(o => o.destroyed);
		}

		// ---- visibility -----------------------------------------------------------------------

		private static readonly HashSet<Renderer> seen = new HashSet<Renderer>();

		/// <summary>OnBecameVisible/OnBecameInvisible as Unity's culling sends them, for the main
		/// camera: each active renderer whose object has a script with one of them is in view while
		/// its mesh box overlaps the camera's view; a change goes to the scripts that have the
		/// message. A renderer starts unseen, so one out of view gets nothing until it comes in.</summary>
		private static void RunVisibility()
		{
			Camera cam = Camera.main;
			if (!cam) return;
			foreach (Renderer r in All<Renderer>())
			{
				if (!r.enabled || !r.go.components.Any(c => c is MonoBehaviour && (HasMethod(c, "OnBecameVisible") || HasMethod(c, "OnBecameInvisible")))) continue;
				bool visible = InView(r, cam);
				if (visible == seen.Contains(r)) continue;
				if (visible) seen.Add(r);
				else seen.Remove(r);
				Send(r.go, visible ? "OnBecameVisible" : "OnBecameInvisible", null);
			}
		}

		// The object's mesh box, in world space and then on the screen, overlaps the camera's pixel
		// rectangle between its near and far planes.
		private static bool InView(Renderer r, Camera cam)
		{
			MeshFilter f = r.GetComponent(typeof(MeshFilter)) as MeshFilter;
			if (!f || !f.sharedMesh) return false;
			Bounds b = f.sharedMesh.bounds, box = new Bounds();
			Matrix4x4 m = r.transform.localToWorldMatrix;
			for (int i = 0; i < 8; i++)
			{
				Vector3 p = cam.WorldToScreenPoint(m.MultiplyPoint3x4(new Vector3((i & 1) == 0 ? b.min.x : b.max.x, (i & 2) == 0 ? b.min.y : b.max.y, (i & 4) == 0 ? b.min.z : b.max.z)));
				if (i == 0) box = new Bounds(p, Vector3.zero);
				else box.Encapsulate(p);
			}
			Rect px = cam.pixelRect;
			return box.max.x > px.xMin && box.min.x < px.xMax && box.max.y > px.yMin && box.min.y < px.yMax && box.max.z > cam.nearClipPlane && box.min.z < cam.farClipPlane;
		}

		// ---- the frame ------------------------------------------------------------------------

		private static IEnumerable<MonoBehaviour> LiveScripts()
		{
			foreach (GameObject g in objects.ToArray())
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.started && mb.EngineLive)
					{
						Resolve(mb);
						yield return mb;
					}
				}
			}
		}

		/// <summary>Runs one frame: starts, fixed update, mouse, update, coroutines, engine parts,
		/// visibility, GUI, end of frame, destroys, level loads. Returns true when a GUI press was consumed.</summary>
		public static bool Frame()
		{
			Time.frames++;
			now += Time.deltaTime;
			Time.gameTime = (float)now;
			RunStarts();
			// FixedUpdate runs exactly once per frame here, on the frame's own step, whereas Unity
			// runs it zero or more times a frame on its separate fixed timestep.
			foreach (MonoBehaviour mb in LiveScripts()) if (mb.fixedUpdateCall != null && mb.EngineLive) Call(mb, mb.fixedUpdateCall);
			MousePicking.Frame();
			foreach (MonoBehaviour mb in LiveScripts()) if (mb.updateCall != null && mb.EngineLive) Call(mb, mb.updateCall);
			RunCoroutines(false);
			foreach (Tuple<MonoBehaviour, string, double> inv in invokes.Where(i => i.Item3 <= now).ToList())
			{
				invokes.Remove(inv);
				if (inv.Item1) Deliver(inv.Item1, inv.Item2, null);
			}
			foreach (MonoBehaviour mb in LiveScripts()) if (mb.lateUpdateCall != null && mb.EngineLive) Call(mb, mb.lateUpdateCall);
			foreach (Component c in All<Component>())
			{
				try { c.EngineUpdate(); }
				catch (Exception e) { Debug.LogException(e); }
			}
			RunVisibility();
			GUI.EngineBeginPass();
			// OnGUI is called once per frame here; Unity calls it at least twice a frame, for
			// layout and repaint, and again for each input event.
			foreach (MonoBehaviour mb in LiveScripts()) if (mb.guiCall != null && mb.EngineLive) Call(mb, mb.guiCall);
			bool pressed = GUI.EngineEndPass();
			RunCoroutines(true);
			RunDestroys();
			SceneLoader.RunPendingLoads();
			Input.EngineEndFrame();
			if (quitRequested) DoQuit();
			return pressed;
		}

		private static void DoQuit()
		{
			quitRequested = false;
			quitCancelled = false;
			foreach (MonoBehaviour mb in LiveScripts().ToList()) if (HasMethod(mb, "OnApplicationQuit")) Deliver(mb, "OnApplicationQuit", null);
			if (!quitCancelled) hasQuit = true;
		}

		// ---- the host's part --------------------------------------------------------------------

		/// <summary>Sets the folders and the build order and loads scene 0.</summary>
		public static void Start(string rootFolder, string[] buildScenes)
		{
			root = rootFolder;
			scenes = buildScenes;
			SceneLoader.Load(buildScenes[0], false);
		}

		/// <summary>Finds a live scene object by path (Unity's GameObject.Find, active or not).</summary>
		public static GameObject FindAny(string path)
		{
			GameObject g = GameObject.Find(path);
			if (g) return g;
			string[] parts = path.Trim('/').Split('/');
			foreach (GameObject o in Objects())
			{
				if (o.name != parts[parts.Length - 1]) continue;
				Transform t = o.transform;
				int i = parts.Length - 2;
				for (; i >= 0; i--)
				{
					t = t.parent;
					if (t == null || t.gameObject.name != parts[i]) break;
				}
				if (i < 0) return o;
			}
			return null;
		}

		/// <summary>Points the mouse at the object's place on the screen, moved by dx widths and dy
		/// heights of the object (e.g. one cell of a board of like-named cells); false when it is absent.</summary>
		public static bool PointAt(string path, float dx, float dy)
		{
			GameObject g = FindAny(path);
			Camera cam = Camera.main;
			if (!g || !cam) return false;
			Collider col = g.collider;
			bool hit = col && col.enabled;
			Vector3 size = hit ? col.bounds.size : g.transform.lossyScale;
			Vector3 world = (hit ? col.bounds.center : g.transform.position) + new Vector3(dx * size.x, dy * size.y, 0f);
			Vector3 screen = cam.WorldToScreenPoint(world);
			Input.hostTarget = g;
			Input.HostMouse(new Vector3(screen.x, screen.y, 0f));
			return true;
		}

		public static void MoveMouse(float dx, float dy)
		{
			Vector3 p = Input.mousePosition;
			Input.HostMouse(new Vector3(p.x + dx, p.y + dy, 0f));
		}

		public static void Button(int button, bool down) { Input.HostButton(button, down); }
		public static void Key(KeyCode key, bool down) { Input.HostKey(key, down); }
		public static void Scroll(float delta) { Input.HostScroll(delta); }
		public static void Type(string text) { Input.HostType(text); }
		public static void GuiPress(string label) { GUI.hostPress = label; }
		public static void GuiText(string text) { GUI.hostText = text; }
		public static void Quit() { Application.Quit(); }
	}
}
