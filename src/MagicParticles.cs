/*
 * Attaches a one-shot appear effect to this object. Start instantiates the effect prefab from
 * Resources, parents it here, sizes it uniformly to the mesh width and starts ParticlesEmit. That
 * coroutine emits for one second, waits another second, then destroys the effect and this
 * component. Destruct does the same teardown at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using Boo.Lang;

[System.Serializable]
public class MagicParticles : MonoBehaviour
{
	public GameObject effect;

	public float oldalpha;

	public bool idoit;

	public MagicParticles()
	{
		this.idoit = false;
	}

	public void Start()
	{
		this.effect = (GameObject) UnityEngine.Object.Instantiate(Resources.Load("Effect/MagicAppear15_prefab") as GameObject);
		MeshFilter meshFilter = (MeshFilter) this.gameObject.GetComponent("MeshFilter");
		this.effect.transform.parent = this.transform;
		Vector3 scale = this.effect.transform.localScale;
		// All three axes take the mesh's x extent, so a mesh 2 units wide gives a local scale of
		// (2, 2, 2); bounds are in mesh space, before this object's own scale.
		scale.x = meshFilter.mesh.bounds.size.x;
		this.effect.transform.localScale = scale;
		scale = this.effect.transform.localScale;
		scale.y = meshFilter.mesh.bounds.size.x;
		this.effect.transform.localScale = scale;
		scale = this.effect.transform.localScale;
		scale.z = meshFilter.mesh.bounds.size.x;
		this.effect.transform.localScale = scale;
		// Sits the effect 0.1 units below this object's pivot in its local space.
		this.effect.transform.localPosition = new Vector3(0f, 0.1f * -1f, 0f);
		this.StartCoroutine_Auto(ParticlesEmit());
	}

	public void Destruct()
	{
		if (this.effect)
		{
			this.effect.particleEmitter.emit = false;
			UnityEngine.Object.Destroy(this.effect);
		}

		UnityEngine.Object.Destroy(this);
	}

	public IEnumerator ParticlesEmit()
	{
		this.effect.particleEmitter.emit = true;
		yield return new WaitForSeconds(1f);
		this.effect.particleEmitter.emit = false;
		// Destroying the effect object also removes particles it already emitted, so this delay
		// keeps them visible for one more second.
		yield return new WaitForSeconds(1f);

		// Unity's bool conversion is false once the effect has been destroyed, so this skips a
		// second Destroy.
		if (this.effect)
		{
			UnityEngine.Object.Destroy(this.effect);
		}

		UnityEngine.Object.Destroy(this);
	}

	public void Main()
	{
	}
}
