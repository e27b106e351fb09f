// Stand-in for UnityEngine.Object: the base of every engine object, with Unity's "fake null"
// (a destroyed object compares equal to null and converts to false), Destroy / Instantiate.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		private static readonly ConditionalWeakTable<Object, object> all = new ConditionalWeakTable<Object, object>();
		internal bool destroyed;
		private string objectName = "";
		public HideFlags hideFlags;

		public Object()
		{
			all.AddOrUpdate(this, null);
		}

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = !a, bn = !b;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object o)
		{
			if (o == null) return !this;
			return ReferenceEquals(this, o);
		}

		public override int GetHashCode()
		{
			return RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (!obj) return;
			Engine.ScheduleDestroy(obj, Time.time + t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!obj) return;
			Engine.DestroyNow(obj);
		}

		public static Object Instantiate(Object original)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			if (go != null) return Cloner.CloneGameObject(go, null, null);
			Component c = original as Component;
			if (c != null)
			{
				GameObject copy = Cloner.CloneGameObject(c.gameObject, null, null);
				return copy.GetComponent(c.GetType());
			}
			Object o = (Object)original.MemberwiseClone();
			all.AddOrUpdate(o, null);
			o.name = original.name + "(Clone)";
			o.EngineCloned(original);
			return o;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			if (go == null && original is Component) go = ((Component)original).gameObject;
			if (go == null) return Instantiate(original);
			GameObject copy = Cloner.CloneGameObject(go, position, rotation);
			if (original is Component) return copy.GetComponent(original.GetType());
			return copy;
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> list = new List<Object>();
			foreach (KeyValuePair<Object, object> kv in all)
				if (kv.Key && type.IsInstanceOfType(kv.Key)) list.Add(kv.Key);
			return list.ToArray();
		}

		internal Object EngineShallowCopy()
		{
			Object o = (Object)MemberwiseClone();
			all.AddOrUpdate(o, null);
			return o;
		}

		/// <summary>Called on a copy made by Instantiate after MemberwiseClone.</summary>
		protected internal virtual void EngineCloned(Object original)
		{
		}

		/// <summary>Called when the object is really destroyed.</summary>
		protected internal virtual void EngineOnDestroy()
		{
		}
	}
}
