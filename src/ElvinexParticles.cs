/*
 * Puts a particle effect prefab on this object as a child and gives it this object's mesh. When
 * the object's y scale grows past 0.04, the effect fires once. It emits for one second and waits
 * another, then the effect and this component are destroyed.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class ElvinexParticles : MonoBehaviour
{
	public GameObject effect;
	public float oldalpha = 0;
	public bool idoit = false;


	public void Start()
	{
		effect = (GameObject)Object.Instantiate(Resources.Load("Effect/MagicAppear3_prefab") as GameObject);
		effect.transform.rotation = transform.rotation;
		effect.transform.parent = transform;
		effect.transform.localPosition = new Vector3(0, 0.002f*-1, 0);
		effect.transform.localScale = this.gameObject.transform.localScale;
		MeshFilter mf = effect.GetComponent("MeshFilter") as MeshFilter;
		MeshFilter mp = this.gameObject.GetComponent("MeshFilter") as MeshFilter;
		// Shares this object's mesh with the effect, so the particles take the same shape.
		mf.mesh = mp.sharedMesh;

		oldalpha = transform.localScale.y;
	}

	public IEnumerator ParticlesEmit()
	{
		effect.particleEmitter.emit = true;
		yield return new WaitForSeconds(1);
		effect.particleEmitter.emit = false;
		yield return new WaitForSeconds(1);

		Destroy(effect);
		Destroy(this);
	}

	public void Update()
	{
		var cur = transform.localScale.y;

		// oldalpha holds last frame's y scale, so the scale must grow between frames, e.g. 0.03
		// then 0.05; idoit stops it from starting twice.
		if((cur > 0.04f)&&(cur > oldalpha)&&(!idoit))
		{
			idoit = true;
			StartCoroutine(ParticlesEmit ());
		}
		oldalpha = cur;

	}

	public void Main ()
	{
	}
}
