/*
 * Shrinks a particle effect in timed steps and then stops it emitting. Start caches the animator
 * and emitter, runs Begin alongside itself, and calls End after 1.5 seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using Boo.Lang;

[System.Serializable]
public class CardParticles : MonoBehaviour
{
	public int step;

	public float grow;

	public float time;

	private ParticleAnimator pa;

	private ParticleEmitter pe;

	public CardParticles()
	{
		this.step = 4;
		this.grow = 0.25f;
		this.time = 0.3f;
	}

	public IEnumerator Start()
	{
		this.pa = (ParticleAnimator) this.gameObject.GetComponent(typeof(ParticleAnimator));
		this.pe = (ParticleEmitter) this.gameObject.GetComponent(typeof(ParticleEmitter));
		this.pa.sizeGrow = -1f;
		this.StartCoroutine_Auto(this.Begin());
		yield return new WaitForSeconds(1.5f);
		this.End();
	}

	public IEnumerator Begin()
	{
		for (int i = this.step; i >= 0; i--)
		{
			// With step 4 and grow 0.25, sizeGrow goes -1, -0.75, -0.5, -0.25, 0, one value every
			// time seconds, so the defaults take the same 1.5 seconds as Start's wait.
			this.pa.sizeGrow = (float) i * (this.grow * -1f);
			yield return new WaitForSeconds(this.time);
		}
	}

	public void End()
	{
		this.pe.emit = false;
	}

	public void Main()
	{
	}
}
