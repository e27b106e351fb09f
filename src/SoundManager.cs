/*
 * Plays a sound element on an object's AudioSource, allowing about maxSounds plays per second
 * across all calls on one manager.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable()]
public class SoundManager
{
    public int maxSounds;

    private float soundTime;

    private float soundLastTime;

    private int iter;

    private bool fieldsInitialized;

    public SoundManager(int _maxSounds)
    {
        // fieldsInitialized is always false on a new instance, so the defaults are applied and
        // maxSounds is then replaced by the argument.
        if (!fieldsInitialized)
        {
            fieldsInitialized = true;
            maxSounds = 40;
            soundTime = 0;
            soundLastTime = 0;
            iter = 0;
        }

        maxSounds = _maxSounds;
    }

    public SoundManager()
    {
        if (fieldsInitialized) return;
        fieldsInitialized = true;
        maxSounds = 40;
        soundTime = 0;
        soundLastTime = 0;
        iter = 0;
    }
	//------------------------------------------------
	public void  PlaySound ( GameObject obj, SoundElement sndElement ) {
		// With maxSounds 40, a play is allowed only after 0.025 seconds have passed since the last
		// one. Calls inside that window are dropped.
		var tfix = (Time.time - soundLastTime) * maxSounds;
		
		if (tfix >= 1.0f) {
			if (obj.GetComponent("AudioSource")) {
				if (sndElement != null) {
					if (obj && obj.audio && sndElement.snd) {
						obj.audio.volume = sndElement.ratio*GlSingleton.I().GetConfigFloat("SndEffect");
						obj.audio.rolloffFactor = sndElement.rolloff;
						obj.audio.clip = sndElement.snd;
						obj.audio.Play();
					}
				}else
					Debug.LogError("SoundManager.PlaySound: No AudioClip");	
			}
					
			// The timer restarts even when nothing played, for example when the object has no
			// AudioSource.
			soundLastTime = Time.time;
		}
		
	}

    // Required by UnityScript converter
    public void Main ()
    {
    }
}
