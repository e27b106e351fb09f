/*
 * Shrinks the object evenly until its X scale reaches targetRatio of its starting size. It then
 * removes the ParticleFly component and destroys the object after a random delay. The object
 * counts toward the global explode particle count from Start until DestroyNow. The coroutine
 * starts in OnEnable and stops in OnDisable, and it does nothing until Start has recorded the
 * target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable()]
public class Shrinker : MonoBehaviour
{
    public float speed;

    public float targetRatio;

    private float targetScale;

    public float timeOutDestroy;

    public int fps;

    private float oldTime;

    private float dTime;

    private bool iDo;
	
	public Shrinker ()
    {
		speed = 1f;
		targetRatio = 0.4f;
		timeOutDestroy = 0.5f;
		fps = 30;
        iDo = false;
    }

    //------------------------------------------------
    public void Start ()
    {
        GlSingleton.I().explodeParticleCount++;
        // Only X is tested later, so this assumes an even starting scale: a scale of 2 with ratio
        // 0.4 stops at 0.8.
        targetScale = transform.localScale.x * targetRatio;
        oldTime = Time.time;
        iDo = true;
    }
    
    //------------------------------------------------
    public void OnDisable ()
    {
		StopCoroutine ("Shrink");
    }
    
    //------------------------------------------------
    public void OnEnable ()
    {
        dTime = 1.0f / fps;
		StartCoroutine ("Shrink");
    }

    //------------------------------------------------
    public IEnumerator Shrink ()
    {
	    // Infinite loop
		while (true) 
        {
			float start = Time.time;
			float stop = start + dTime;
					
			if (iDo) 
            {
	            // speed is in scale units per second and is applied over the real time since the
	            // last tick.
	            float dScale = speed * (start - oldTime);
	            transform.localScale = transform.localScale - Vector3.one * dScale;
		            
	            if (transform.localScale.x <= targetScale)
				{
					int newpos=-1;
					Vector3 pos = transform.position;
					pos.z = newpos;
					transform.position = pos;
					
					var sc = gameObject.GetComponent("ParticleFly");
					Destroy(sc);
					// The delay is timeOutDestroy plus 0 to 1 second, so with the defaults objects
					// vanish between 0.5 and 1.5 seconds.
					Invoke("DestroyNow", timeOutDestroy+UnityEngine.Random.value);
					yield break;
				}
                
                oldTime = start;
			}
					
			float tExecute = stop - Time.time;
					
			if (tExecute > 0) 
            {
				// Wait a little before the next line is executed.
				yield return new WaitForSeconds (tExecute);
			}
			else
			{
				yield return null;
			}
		}
    }	
   
	//------------------------------------------------
    public void DestroyNow ()
    {
        // Undoes the increment made in Start.
        GlSingleton.I().explodeParticleCount--;
        iTween.stop(gameObject);
        Destroy(gameObject);
    }

    // Required by UnityScript converter
    public void Main ()
    {
    }
}
