/*
 * Fetches the "PuzzleSound" clip from GlSingleton and, if one exists, loops it on the attached
 * AudioSource at the configured "SndMusic" volume.
 */
using UnityEngine;

 [System.Serializable]
 public class Puzzle_Music : MonoBehaviour
 {
 public AudioClip snd; //Пазл, музыка
 
 public void Start () {
 GlSingleton gl = GlSingleton.I();
 snd = (AudioClip)(gl.Get("PuzzleSound"));
 if(snd)
 {audio.Stop();
 audio.clip = snd;
 audio.volume = GlSingleton.I().GetConfigFloat("SndMusic");
 audio.loop = true;
 audio.Play();}	
 
 if(Stat.isLog) Debug.Log("Puzzle music start");
	}
 
 
 public void Main () {}
 } 
