/*
 * Loads sound elements from the Sound resources folder and registers them in the global singleton
 * under the name plus "Sound". It plays them on a given object, or on a temporary one when none is
 * given. Playback adds an AudioSource when one is missing and removes whatever it created once the
 * clip length has passed. FadeInOut moves an AudioSource's volume toward a target over a set time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable()]
public class SoundUtils : MonoBehaviour
{
    //------------------------------------------------
    private string pathApp;

    public SoundUtils ()
    {
        pathApp = FileUtils.GetAppPath();
    }

    //------------------------------------------------
    private static int sndplID = 0;

	//------------------------------------------------
	public void  RegSoundElement ( string sndname, float ratio, float rolloff ) {
		var se = new SoundElement(sndname, ratio, rolloff);
		LoadSoundElement(se);
		// The element is registered even when loading failed, with snd left empty.
		GlSingleton.I().Reg(sndname+"Sound", se);
	}

	//------------------------------------------------
	public void  LoadSoundElement ( SoundElement se ) {
		String path = "Sound/"+se.filename;
		se.snd = (AudioClip)Resources.Load(path);
		if (!se.snd || !se.snd.isReadyToPlay) {
			Debug.LogError("Error loading audio: "+path);
		}
	}
	

	//------------------------------------------------
	public void  PlaySound ( GameObject obj, string sndname ) {
		StartCoroutine(PlaySoundElement(obj, sndname, GlSingleton.I().GetConfigFloat("SndEffect")));
	}
	
	//------------------------------------------------
	public void  PlayMusic ( GameObject obj, string sndname ) {
		StartCoroutine(PlaySoundElement(obj, sndname, GlSingleton.I().GetConfigFloat("SndMusic")));
	}
	
	//------------------------------------------------
	public System.Collections.IEnumerator PlaySoundElement ( GameObject obj, string sndname, float vol )
    {
	    var destroyObject = false;
	    var addAudioSource = false;
			
	    if (obj == null)
	    {
	        // The static counter gives each temporary player a distinct name across all instances.
	        sndplID++;
	        obj = new GameObject("SoundPlayer" + sndplID);
	        destroyObject = true;
	    }

	    // Test for AudioSource component
	    var audioSource = (AudioSource)obj.GetComponent("AudioSource");

	    // if no audio source.. add one.. :)
	    if (!audioSource)
	    {
	        audioSource = (AudioSource)obj.AddComponent("AudioSource");
	        audioSource.playOnAwake=false;
	        addAudioSource = true;
	    }

		SoundElement se = GlSingleton.I().GetSE(sndname);
		if (se != null) {
			obj.audio.volume = se.ratio*vol;
			obj.audio.rolloffFactor = se.rolloff;
			obj.audio.clip = se.snd;
			obj.audio.Play();
		}else
			Debug.LogError("No AudioClip in GlSingleton");
		// A missing element or clip gives a length of 0, so cleanup runs without waiting for a
		// clip.
		float sndLength = (se != null && se.snd) ? se.snd.length : 0f;

	    // Destroy the temporary player object after playback
	        if (destroyObject)
	        {
    	        // Destroying the whole temporary object also removes any AudioSource added to it,
    	        // which is why the method ends here.
    	        yield return new WaitForSeconds(sndLength);
				Destroy(obj);

	    	    yield break;
	        }

	        // Destroy after playback.. :)
	        if (addAudioSource)
	        {
    	        // On a caller's object, only an AudioSource added here is removed, and an existing
    	        // one is left in place.
    	        yield return new WaitForSeconds(sndLength);

        	    // Destroy only added audio source
				Destroy(audioSource);
			}

		yield break;
	}
		
    //------------------------------------------------
    public IEnumerator FadeInOut(AudioSource asr, float lastVol, float fadeTime)
    {
        var stat = new Stat("SoundUtils.FadeInOut");
        
        float startVol = asr.volume;
        float deltaVol = lastVol - asr.volume;

        float dt = 0;
        float tt = Time.time;
        var et = tt + fadeTime;
        var ot = tt;
        while (tt < et)
        {
			dt = tt - ot;
			ot = tt;
				
	        // If the AudioSource was destroyed mid-fade, the fade ends without setting the final
	        // volume.
	        if (!asr)
	        {
		        if (Stat.isLog) Debug.Log(stat.Get());
	            yield break;
	    	}
		    // Each frame adds deltaVol's share for the time since the previous frame, and the
		    // first pass adds nothing because dt is 0. With deltaVol -1 and fadeTime 2, a 0.1
		    // second frame lowers the volume by 0.05.
		    asr.volume = asr.volume + deltaVol * dt / fadeTime;
			yield return null;
			tt = Time.time;
		}
        // Sets the exact target, because the summed steps can stop short of it.
        asr.volume = lastVol;
        if (Stat.isLog) Debug.Log(stat.Get());
        yield return null;
    }

    // Required by UnityScript converter
    public void Main ()
    {
    }
}
