/*
 * Plays the click sound on each click and sets the public done flag, which nothing in this class
 * resets.
 */
using System;
using UnityEngine;

[Serializable]
public class Button_Player : MonoBehaviour
{
	public bool done;
	
	public void Start ()
	{
	}
	
	public void OnMouseDown ()
	{
		((SoundUtils)GlSingleton.I().Get ("SoundUtils")).PlaySound (gameObject, "ButtonClickSound");
		done = true;
	}
	
	public void Main ()
	{
	}

	public Button_Player()
	{
		done = false;
	}
}
