/*
 * Wraps one value of any type in a public field.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class ValObject 
{
	public object val;
	public ValObject()
	{
	}
	public ValObject(object aVal)
	{
		val = aVal;
	}
}
