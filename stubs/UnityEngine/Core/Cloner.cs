// Instantiate's deep copy of a GameObject hierarchy (part of the engine stand-in). Engine parts
// are copied whole; scripts get a fresh instance and Unity's serialisable fields (public or
// [SerializeField]: numbers, strings, enums, engine structs, object references, arrays and lists
// of them, [Serializable] classes). References into the copied hierarchy point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static GameObject CloneGameObject(GameObject original, Vector3? position, Quaternion? rotation)
		{
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<GameObject> made = new List<GameObject>();
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy = CopyTree(original, map, made, pairs);
			copy.name = original.name + "(Clone)";
			copy.transform.localPosition = position ?? original.transform.position;
			copy.transform.localRotation = rotation ?? original.transform.rotation;
			foreach (KeyValuePair<Component, Component> p in pairs)
			{
				if (p.Value is MonoBehaviour) CopySerialized(p.Key, p.Value, p.Key.GetType(), map);
				else Remap(p.Value, map);
				p.Value.EngineCloned(p.Key);
			}
			Engine.AwakeAll(made);
			return copy;
		}

		private static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<GameObject> made, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject dst = new GameObject(src.name);
			dst.tag = src.tag;
			map[src] = dst;
			map[src.transform] = dst.transform;
			made.Add(dst);
			dst.transform.CopyLocal(src.transform);
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component d = c is MonoBehaviour ? (Component)Activator.CreateInstance(c.GetType()) : (Component)c.EngineShallowCopy();
				if (c is Behaviour) ((Behaviour)d).EngineSetEnabled(((Behaviour)c).enabled);
				d.go = dst;
				dst.components.Add(d);
				map[c] = d;
				pairs.Add(new KeyValuePair<Component, Component>(c, d));
			}
			foreach (Transform child in src.transform.children)
			{
				if (child.destroyed) continue;
				GameObject cc = CopyTree(child.gameObject, map, made, pairs);
				cc.transform.SetParentRaw(dst.transform);
			}
			if (!src.active) dst.EngineSetActive(false);
			return dst;
		}

		private static object MapRef(object v, Dictionary<object, object> map)
		{
			object m;
			return v != null && map.TryGetValue(v, out m) ? m : v;
		}

		/// <summary>Points an engine part's references into the copied hierarchy at the copies.</summary>
		private static void Remap(object target, Dictionary<object, object> map)
		{
			for (Type t = target.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.Name == "go") continue;
					object v = f.GetValue(target);
					if (v is Object) f.SetValue(target, MapRef(v, map));
					else if (v is Object[])
					{
						Object[] a = (Object[])((Object[])v).Clone();
						for (int i = 0; i < a.Length; i++) a[i] = (Object)MapRef(a[i], map);
						f.SetValue(target, a);
					}
				}
		}

		private static void CopySerialized(object src, object dst, Type type, Dictionary<object, object> map)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
					if (!Serializable(f.FieldType, 0)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, 0));
				}
		}

		private static bool Serializable(Type t, int depth)
		{
			if (depth > 7) return false;
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return true;
			// Jagged arrays, and nested lists in the next check, pass here and are copied, while
			// Unity's serializer skips such fields, so in Unity the copy keeps whatever the new
			// script instance set for them.
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType(), depth + 1);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0], depth + 1);
			return IsUserSerializable(t);
		}

		private static bool IsUserSerializable(Type t)
		{
			return !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly
				&& t.Assembly != typeof(Object).Assembly && !t.Assembly.GetName().Name.StartsWith("System") && t.GetConstructor(Type.EmptyTypes) != null;
		}

		private static object CopyValue(object v, Type type, Dictionary<object, object> map, int depth)
		{
			// A null value of a [Serializable] class stays null in the copy here; Unity's
			// serializer does not keep null for such a field and gives the copy a new default
			// instance instead.
			if (v == null) return null;
			if (v is Object) return MapRef(v, map);
			if (v is Array)
			{
				Array a = (Array)v, b = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) b.SetValue(CopyValue(a.GetValue(i), type.GetElementType(), map, depth + 1), i);
				return b;
			}
			if (v is IList && type.IsGenericType)
			{
				IList l = (IList)Activator.CreateInstance(type);
				foreach (object e in (IList)v) l.Add(CopyValue(e, type.GetGenericArguments()[0], map, depth + 1));
				return l;
			}
			if (IsUserSerializable(v.GetType()) && depth < 7)
			{
				object o = Activator.CreateInstance(v.GetType());
				for (Type t = v.GetType(); t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType, depth + 1))
							f.SetValue(o, CopyValue(f.GetValue(v), f.FieldType, map, depth + 1));
				return o;
			}
			return v;
		}
	}
}
