// Stand-in for UnityEngine.GameObject (Unity 3.x rules: `active` is the object's own flag, children
// keep theirs; SetActiveRecursively sets the whole branch). Not sealed: the game derives from it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;
		private bool isActive = true;
		private Transform tr;
		private string objectTag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			base.name = name;
			isAsset = Engine.assetMode;
			tr = new Transform();
			tr.go = this;
			components.Add(tr);
			if (!isAsset) Engine.Register(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return tr; } }
		public string tag { get { return objectTag; } set { objectTag = value ?? "Untagged"; } }
		/// <summary>
		/// A plain string comparison, so a tag that is not defined just gives false, whereas Unity
		/// reports an error for a tag that is not defined.
		/// </summary>
		public bool CompareTag(string t) { return objectTag == t; }

		public bool active
		{
			get { return isActive; }
			set
			{
				if (isActive == value) return;
				isActive = value;
				if (!isAsset && !destroyed) Engine.ActiveChanged(this, value);
			}
		}

		internal void EngineSetActive(bool state)
		{
			isActive = state;
		}

		internal bool activeInHierarchy { get { return isActive && !destroyed; } }

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in tr.Children()) child.gameObject.SetActiveRecursively(state);
		}

		public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }
		public AudioSource audio { get { return (AudioSource)GetComponent(typeof(AudioSource)); } }
		public Animation animation { get { return (Animation)GetComponent(typeof(Animation)); } }
		public Collider collider { get { return (Collider)GetComponent(typeof(Collider)); } }
		public Light light { get { return (Light)GetComponent(typeof(Light)); } }
		public Camera camera { get { return (Camera)GetComponent(typeof(Camera)); } }
		public ParticleEmitter particleEmitter { get { return (ParticleEmitter)GetComponent(typeof(ParticleEmitter)); } }
		public GUIText guiText { get { return (GUIText)GetComponent(typeof(GUIText)); } }

		public Component AddComponent(string className)
		{
			Type t = Engine.FindComponentType(className);
			if (t == null)
			{
				Debug.LogError("Can't add component because class '" + className + "' doesn't exist!");
				return null;
			}
			return AddComponent(t);
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return null;
			Component c = (Component)Activator.CreateInstance(componentType);
			c.go = this;
			components.Add(c);
			c.EngineAttached();
			if (!isAsset && !Engine.building) Engine.ComponentAdded(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
			return list.ToArray();
		}

		public Component GetComponentInChildren(Type type)
		{
			Component[] all = GetComponentsInChildren(type);
			return all.Length > 0 ? all[0] : null;
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return GetComponentsInChildren(type, false);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(type, includeInactive, list);
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return Array.ConvertAll(GetComponentsInChildren(typeof(T)), c => (T)c);
		}

		private void CollectInChildren(Type type, bool includeInactive, List<Component> list)
		{
			if (includeInactive || isActive)
			{
				foreach (Component c in components)
					if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
			}
			foreach (Transform child in tr.Children()) child.gameObject.CollectInChildren(type, includeInactive, list);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		private bool Broadcast(string methodName, object parameter)
		{
			bool got = Engine.Send(this, methodName, parameter);
			foreach (Transform child in tr.Children()) got |= child.gameObject.Broadcast(methodName, parameter);
			return got;
		}

		/// <summary>
		/// Unity's rules: only active scene objects; "A/B" is an object B whose parent is named A,
		/// wherever A stands; a leading "/" asks for a root object.
		/// </summary>
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject g in Engine.Objects())
			{
				if (!g.isActive || g.name != parts[parts.Length - 1]) continue;
				Transform t = g.transform;
				int i = parts.Length - 2;
				for (; i >= 0; i--)
				{
					t = t.parent;
					if (t == null || t.gameObject.name != parts[i]) break;
				}
				if (i >= 0) continue;
				if (rooted && t.parent != null) continue;
				return g;
			}
			return null;
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject g = new GameObject(type.ToString());
			MeshFilter mf = (MeshFilter)g.AddComponent(typeof(MeshFilter));
			// Every primitive gets the same flat placeholder quad. A Plane is a 10-unit square in
			// XZ and every other type a 1-unit square in XY, so Cube, Sphere, Capsule and Cylinder
			// have no volume here, unlike Unity's built-in primitive meshes.
			mf.sharedMesh = SceneLoader.PlaceholderMesh(type == PrimitiveType.Plane ? 10f : 1f, type == PrimitiveType.Plane);
			g.AddComponent(typeof(MeshRenderer));
			((Renderer)g.GetComponent(typeof(Renderer))).sharedMaterial = SceneLoader.BlankMaterial();
			// Every type other than Plane gets a BoxCollider, whereas Unity gives a Sphere a
			// SphereCollider and a Capsule a CapsuleCollider.
			g.AddComponent(type == PrimitiveType.Plane ? typeof(MeshCollider) : typeof(BoxCollider));
			return g;
		}
	}
}
