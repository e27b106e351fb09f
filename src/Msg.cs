// Event hub of the game: named events sent to global listeners or to the listeners of one GameObject.
using System;
using System.Collections.Generic;
using UnityEngine;

public delegate void MsgDelegate();
public delegate void MsgDelegate1(object a);
public delegate void MsgDelegate2(object a, object b);
public delegate void MsgDelegate3(object a, object b, object c);

public static class Msg
{
	// Event name -> listeners. The targeted table is keyed by the GameObject itself (by reference,
	// so a destroyed object never matches another one).
	private static Dictionary<string, List<Delegate>> global = new Dictionary<string, List<Delegate>>();
	private static Dictionary<object, Dictionary<string, List<Delegate>>> targeted = new Dictionary<object, Dictionary<string, List<Delegate>>>(ReferenceEqualityComparer.Instance);

	public static void AddListener(string ev, MsgDelegate d) { Add(global, ev, d); }
	public static void AddListener(string ev, MsgDelegate1 d) { Add(global, ev, d); }
	public static void AddListener(string ev, MsgDelegate2 d) { Add(global, ev, d); }
	public static void AddListener(string ev, MsgDelegate3 d) { Add(global, ev, d); }
	public static void AddListener(GameObject go, string ev, MsgDelegate d) { Add(Table(go, true), ev, d); }
	public static void AddListener(GameObject go, string ev, MsgDelegate1 d) { Add(Table(go, true), ev, d); }

	public static void RemoveListener(string ev, MsgDelegate d) { Remove(global, ev, d); }
	public static void RemoveListener(string ev, MsgDelegate1 d) { Remove(global, ev, d); }
	public static void RemoveListener(string ev, MsgDelegate2 d) { Remove(global, ev, d); }
	public static void RemoveListener(string ev, MsgDelegate3 d) { Remove(global, ev, d); }
	public static void RemoveListener(GameObject go, string ev, MsgDelegate d) { RemoveTargeted(go, ev, d); }
	public static void RemoveListener(GameObject go, string ev, MsgDelegate1 d) { RemoveTargeted(go, ev, d); }

	/// <summary>
	/// Only listeners added as MsgDelegate run here; listeners of another delegate type under the
	/// same event name are skipped without error, and an event with no listeners does nothing.
	/// </summary>
	public static void Call(string ev)
	{
		foreach (Delegate d in Listeners(global, ev))
			if (d is MsgDelegate m) m();
	}

	public static void Call(string ev, object a)
	{
		foreach (Delegate d in Listeners(global, ev))
			if (d is MsgDelegate1 m) m(a);
	}

	public static void Call(string ev, object a, object b)
	{
		foreach (Delegate d in Listeners(global, ev))
			if (d is MsgDelegate2 m) m(a, b);
	}

	public static void Call(string ev, object a, object b, object c)
	{
		foreach (Delegate d in Listeners(global, ev))
			if (d is MsgDelegate3 m) m(a, b, c);
	}

	/// <summary>
	/// Table is asked with create false, so calling an object that never had listeners adds no
	/// entry; the null table makes Listeners yield nothing.
	/// </summary>
	public static void Call(GameObject go, string ev)
	{
		foreach (Delegate d in Listeners(Table(go, false), ev))
			if (d is MsgDelegate m) m();
	}

	public static void Call(GameObject go, string ev, object a)
	{
		foreach (Delegate d in Listeners(Table(go, false), ev))
			if (d is MsgDelegate1 m) m(a);
	}

	private static Dictionary<string, List<Delegate>> Table(GameObject go, bool create)
	{
		Dictionary<string, List<Delegate>> t = null;
		// The cast to object skips the engine's == overload, so a destroyed GameObject still finds
		// its own table and only a real null reference gives null.
		if ((object)go == null) return null;
		// With create false and no entry, TryGetValue leaves t null, which Remove and Listeners
		// treat as no listeners.
		if (!targeted.TryGetValue(go, out t) && create)
		{
			t = new Dictionary<string, List<Delegate>>();
			targeted.Add(go, t);
		}
		return t;
	}

	private static void Add(Dictionary<string, List<Delegate>> t, string ev, Delegate d)
	{
		// Null delegates are dropped; the same delegate added twice is kept twice and runs twice
		// per call.
		if (d == null) return;
		List<Delegate> list;
		if (!t.TryGetValue(ev, out list))
		{
			list = new List<Delegate>();
			t.Add(ev, list);
		}
		list.Add(d);
	}

	// Delegate equality compares type, target and method, so a fresh delegate removes the one added.
	private static void Remove(Dictionary<string, List<Delegate>> t, string ev, Delegate d)
	{
		List<Delegate> list;
		if (t == null || d == null || !t.TryGetValue(ev, out list)) return;
		// List.Remove takes out only the first equal entry, so a listener added twice needs two
		// removals.
		list.Remove(d);
		// Dropping the emptied list lets RemoveTargeted see an empty table and release the
		// object's entry.
		if (list.Count == 0) t.Remove(ev);
	}

	private static void RemoveTargeted(GameObject go, string ev, Delegate d)
	{
		Dictionary<string, List<Delegate>> t = Table(go, false);
		Remove(t, ev, d);
		// This is the only place a targeted entry leaves the table, once its last listener is
		// removed.
		if (t != null && t.Count == 0) targeted.Remove(go);
	}

	// A copy, so handlers may add or remove listeners while the event is sent. Listeners whose
	// object has been destroyed are left out.
	private static IEnumerable<Delegate> Listeners(Dictionary<string, List<Delegate>> t, string ev)
	{
		List<Delegate> list;
		if (t == null || !t.TryGetValue(ev, out list)) yield break;
		foreach (Delegate d in list.ToArray())
		{
			// The engine's bool conversion is false for a destroyed object, so its handlers stop
			// running; a delegate to a static method has a null Target and always runs.
			if (d.Target is UnityEngine.Object u && !u) continue;
			yield return d;
		}
	}
}
