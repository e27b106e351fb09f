// Keyed registry behind GlSingleton and FontDictionary: a Hashtable that also keeps the order keys were added in.
using System;
using System.Collections;
using System.Collections.Generic;

public class ExDictionary
{
	// Callers test and remove keys on Dict directly.
	public Hashtable Dict = new Hashtable();

	private List<object> order = new List<object>();

	public object Get(object key)
	{
		return key == null ? null : Dict[key];
	}

	public void Set(object key, object val)
	{
		if (!Dict.Contains(key))
		{
			order.Remove(key);
			order.Add(key);
		}
		Dict[key] = val;
	}

	// Keys in the order they were first set; keys removed through Dict are dropped here.
	public IEnumerable AllKeys
	{
		get
		{
			order.RemoveAll(k => !Dict.Contains(k));
			return order.ToArray();
		}
	}
}
