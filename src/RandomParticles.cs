/*
 * Plays a particle burst on this object at random intervals. The static isShowing flag lets only
 * one RandomParticles component show at a time, and ownsShow records this one's claim so OnDestroy
 * can release it. Update removes the component and its burst once the object has no MeshCollider.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using Boo.Lang;

[System.Serializable]
public class RandomParticles : MonoBehaviour
{
	public GameObject go;

	public static bool isShowing;

	private bool ownsShow;

	public RandomParticles()
	{
	}

	public IEnumerator Start()
	{
		while (true)
		{
			// The int overload of Range excludes its maximum, so each wait is a whole number from
			// 1 to 9 seconds.
			yield return new WaitForSeconds((float) UnityEngine.Random.Range(1, 10));

			if (!RandomParticles.isShowing)
			{
				RandomParticles.isShowing = true;
				this.ownsShow = true;
				// Waiting on DoShow keeps the flag held for the whole burst before it is cleared.
				yield return this.StartCoroutine_Auto(this.DoShow());
				RandomParticles.isShowing = false;
				this.ownsShow = false;
			}
		}
	}

	private void OnDestroy()
	{
		if (this.ownsShow)
		{
			RandomParticles.isShowing = false;
			this.ownsShow = false;
		}
	}

	public void Update()
	{
		MeshCollider meshCollider = (MeshCollider) this.gameObject.GetComponent("MeshCollider");

		if (!meshCollider)
		{
			UnityEngine.Object.Destroy(this.go);
			RandomParticles.isShowing = false;
			UnityEngine.Object.Destroy(this);
		}
	}

	public IEnumerator DoShow()
	{
		this.go = (GameObject) UnityEngine.Object.Instantiate(Resources.Load("Effect/StarParticle6_prefab"));

		if (this.go)
		{
			this.go.transform.position = this.gameObject.transform.position;
			ParticleEmitter emitter = (ParticleEmitter) this.go.GetComponent(typeof(ParticleEmitter));

			if (emitter)
			{
				emitter.Emit();

				// Polls every 0.2 seconds until all emitted particles have died, so the burst's
				// lifetime sets how long isShowing stays true.
				while (emitter.particleCount != 0)
				{
					yield return new WaitForSeconds(0.2f);
				}
			}

			UnityEngine.Object.Destroy(this.go);
		}
	}

	public void Main()
	{
	}
}
