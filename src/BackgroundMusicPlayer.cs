/*
 * Cross-fades background music on this object's audio sources. Go or GoRetry store a name and
 * raise iCanGo, and the next Update starts PlayMusic. PlayMusic loads the clip and fades every
 * existing source to silence while a new looping source rises to its level. It then removes the
 * old sources. FadeInOut and FadeIn ramp the volume linearly over fadeInTime and share the infade
 * flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class BackgroundMusicPlayer : MonoBehaviour
{
	
	public float fadeInTime = 1f;
	public string musName;
	public bool infade = false;
	private bool iCanGo = false;
	private string pathApp = FileUtils.GetAppPath();
	
	public AudioSource asr;
	
	public void Start ()
	{
		asr  = ((AudioSource) gameObject.GetComponent("AudioSource"));
		if (!(asr)) 
		{
			CreateAsr();
		}
		
	}
	
	public void Update ()
	{
		if (iCanGo) 
		{
			StartCoroutine_Auto(PlayMusic());
		}
		
	}
	
	public void Go (string musicName)
	{
		// A request for the current name is ignored unless the name is empty; GoRetry restarts in
		// every case.
		if (musName != musicName || musicName == string.Empty) 
		{
			musName = musicName;
			iCanGo = true;
		}
		
	}
	
	public void GoRetry (string musicName)
	{
		musName = musicName;
		iCanGo = true;
	}
	
	public AudioSource CreateAsr ()
	{
		asr  = ((AudioSource)(gameObject.AddComponent("AudioSource")));
		asr.playOnAwake = false;
		asr.loop = true;
		return asr;
	}
	
	public IEnumerator PlayMusic ()
	{
		// The flag is cleared before any yield, so Update launches only one run per request.
		iCanGo = false;
		GlSingleton glsingleton =  GlSingleton.I();
		GlSingleton.I().GetHashtable("MusicObjects")[gameObject] = musName;
		SoundElement se = glsingleton.GetSE(musName);
		if (se == null) 
		{
			yield break;
		}
		
		string path = "Music/" + se.filename;
		se.snd = ((AudioClip) Resources.Load(path));
		
		// Polls every 0.1 s until a "Config" entry exists, since the target volume is read from
		// it.
		while (!glsingleton.Cont("Config")) 
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		// These are captured before CreateAsr adds the new source, so only the earlier sources are
		// faded and destroyed.
		Component[] oldSources = gameObject.GetComponents(typeof(AudioSource));
		for (int i = 0; i < oldSources.Length; i++) 
		{
			if (oldSources[i]) 
			{
				StartCoroutine_Auto(FadeInOut((AudioSource) oldSources[i], 0));
			}
			
		}
		
		AudioSource newSource =  CreateAsr();
		newSource.clip = se.snd;
		newSource.rolloffFactor = se.rolloff;
		newSource.volume = 0f;
		newSource.Play();
		StartCoroutine_Auto(FadeInOut(newSource, se.ratio * GlSingleton.I().GetConfigFloat("SndMusic")));
		
		// Waiting 1.5 times the fade length lets the fades to zero finish before the old sources
		// are stopped; with fadeInTime 1 that is 1.5 s.
		yield return new WaitForSeconds(fadeInTime * 1.5f);
		
		for (int i = 0; i < oldSources.Length; i++) 
		{
			if (oldSources[i]) 
			{
				((AudioSource) oldSources[i]).Stop();
				UnityEngine.Object.Destroy(oldSources[i]);
			}
			
		}
		
		if (Stat.isLog) 
		{
			Debug.Log("Background music '" + musName + "' started");
		}
	}
	
	public IEnumerator FadeInOut (AudioSource asr, float lastVol)
	{
		infade = true;
		// Each frame adds volDelta*dt/fadeInTime, so going from 0 to 0.8 over 1 s, a 0.1 s frame
		// adds 0.08. The first pass has dt 0, and the final assignment sets the exact target.
		float volDelta = lastVol - asr.volume;
		float dt = default(float);
		float time = Time.time;
		float endTime = time + fadeInTime;
		float prevTime = time;
		
		while (time < endTime) 
		{
			dt = time - prevTime;
			prevTime  = time;
			// If the source is destroyed mid-fade, the coroutine ends and infade is left as it
			// was.
			if (!(asr)) 
			{
				yield break;
			}
			
			asr.volume = asr.volume + volDelta * dt / fadeInTime;
			yield return null;
			time = Time.time;
		}
		
		if (asr) 
		{
			asr.volume = lastVol;
			infade = false;
		}
	}
	
	public IEnumerator FadeIn (AudioSource asr, float vol)
	{
		// Does nothing while another fade has infade set.
		if (infade) 
		{
			yield break;
		}
		
		infade = true;
		asr.volume = 0f;
		float volDelta = vol;
		float dt = default(float);
		float time = Time.time;
		float endTime = time + fadeInTime;
		float prevTime = time;
		
		while (time < endTime) 
		{
			dt = time - prevTime;
			prevTime  = time;
			if (!(asr)) 
			{
				yield break;
			}
			
			asr.volume = asr.volume + volDelta * dt / fadeInTime;
			yield return null;
			time = Time.time;
		}
		
		asr.volume = vol;
		infade = false;
	}
	
	public void Main ()
	{
	}
	
}
