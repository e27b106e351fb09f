/*
 * Plays a named sound effect through the given sound manager, then asks the Exploder to fire with
 * this object's layer and weight. After a random delay of up to half a second it removes only this
 * component.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Detonate : MonoBehaviour {
	
	public int elweight;
	public LayerBody currentlayer;
	public string sndName;
	public string soundManager;
	
	public void Start () {
		StartCoroutine(Explode());
	}
	
	public IEnumerator Explode () {
		yield return null;
		
			var snd=GlSingleton.I().Get(soundManager) as SoundManager;
			snd.PlaySound(this.gameObject,GlSingleton.I().GetSE(sndName));
			yield return null;
		
		var exp= GlSingleton.I().Get("Exploder") as Exploder;
		exp.DupleFire(currentlayer,this.gameObject,elweight);
		yield return new WaitForSeconds(Random.value*0.5f);
		Destroy(this);
	}
}
