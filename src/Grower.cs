/*
 * Grows an object from 5% of its scale to its original scale over growtime using iTween. It then
 * either destroys the whole object after a short, randomised delay, or removes only this
 * component.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Grower : MonoBehaviour
{
	public float growtime;
	public bool destroyInEnd;
	public float timeOutDestroy;
	private Vector3 targetScale;

	public Grower () {
		growtime=0.5f;
		destroyInEnd=false;
		timeOutDestroy=0.2f;
	}

	public IEnumerator Start ()
	{
		// The full scale is saved before shrinking, to serve as the tween target.
		targetScale=transform.localScale;
		transform.localScale=transform.localScale*0.05f;
		// grow
		iTween.scaleTo (gameObject, new Hashtable { { "time", growtime }, { "scale", targetScale } });

		yield return new WaitForSeconds(growtime);

		if (destroyInEnd) {
			var i=-1;
			var pos=transform.position;
			// The object is moved to z = -1 before it is destroyed.
			pos.z=i;
			transform.position=pos;
			// Random.value adds up to one extra second, so objects grown together do not vanish at
			// the same instant.
			yield return new WaitForSeconds(timeOutDestroy+UnityEngine.Random.value);
			// destroy gameobject
			iTween.stop(gameObject);
			Destroy (gameObject);
		} else {
			// totaly remove component
			Destroy (this);
		}
		yield break;
	}

	// Main
	public void Main ()
	{

	}

}
