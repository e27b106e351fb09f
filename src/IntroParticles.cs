/*
 * Animates particle size growth out and back. Start sets sizeGrow to -1, Begin eases it up to 0
 * over step+1 waits, and after 1.5 seconds End ramps it back down instead of stopping emission.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using Boo.Lang;

[System.Serializable]
public class IntroParticles : MonoBehaviour
{
	public int step;

	public float grow;

	public float time;

	private ParticleAnimator pa;

	public IntroParticles()
	{
		this.step = 4;
		this.grow = 0.25f;
		this.time = 0.3f;
	}

	public IEnumerator Start()
	{
		this.pa = (ParticleAnimator) this.gameObject.GetComponent(typeof(ParticleAnimator));
		this.pa.sizeGrow = -1f;
		this.StartCoroutine_Auto(this.Begin());
		yield return new WaitForSeconds(1.5f);
		this.StartCoroutine_Auto(this.End());
	}

	public IEnumerator Begin()
	{
		for (int i = this.step; i >= 0; i--)
		{
			this.pa.sizeGrow = (float) i * (this.grow * -1f);
			yield return new WaitForSeconds(this.time);
		}
	}

	public IEnumerator End()
	{
		for (int i = 0; i <= this.step; i++)
		{
			// The 0.01 offset keeps the first value just above zero, so with the defaults End
			// yields 0.01, -0.24, -0.49, -0.74, -0.99.
			this.pa.sizeGrow = (float) i * (this.grow * -1f) + 0.01f;
			yield return new WaitForSeconds(this.time);
		}
	}

	public void Main()
	{
	}
}
