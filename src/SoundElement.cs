/*
 * Holds an audio clip, or the resource file name to load one from, together with a volume ratio
 * and a rolloff factor. Each constructor sets a different subset and leaves the rest at their
 * defaults.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable()]
public class SoundElement
{
    public AudioClip snd;

    public float ratio;

    public float rolloff;

    public string filename;

	public SoundElement (AudioClip _snd, float _ratio)
	{
		snd = _snd;
		ratio = _ratio;
	}
	
	public SoundElement (string _filename, AudioClip _snd, float _ratio)
	{
		filename = _filename;
		snd = _snd;
		ratio = _ratio;
	}
	
	public SoundElement (string _filename, float _ratio, float _rolloff)
	{
		filename = _filename;
		ratio = _ratio;
		rolloff = _rolloff;
	}

    // Required by UnityScript converter
    public void Main ()
    {
    }
}
