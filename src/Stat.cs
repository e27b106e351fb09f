// Logging switch of the game and a small timer that reports the game time since it was made.
using System;
using UnityEngine;

public class Stat
{
	// Off until the settings are read (GlobalIntro.LoadSettings).
	public static bool isLog;

	private string label;
	private float start;

	public Stat(string label)
	{
		this.label = label;
		start = Time.time;
	}

	public string Get()
	{
		return label + ": " + (Time.time - start) + " s";
	}
}
