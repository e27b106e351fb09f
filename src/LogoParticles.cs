/*
 * Puts a particle effect prefab on this object as a child and gives it this object's mesh. When
 * the y scale grows past 0.04, the effect fires once: it emits for a second and waits another, and
 * then it is destroyed along with this component. An object named Logo02 gets a fixed emission
 * rate of 45 to 50.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class LogoParticles : MonoBehaviour
{
	public GameObject effect;
	public float oldalpha = 0;
	public bool idoit = false;

	public void Start()
	{
		effect = (GameObject)Object.Instantiate(Resources.Load("Effect/MagicAppear11_prefab") as GameObject);
		effect.transform.rotation = transform.rotation;
		effect.transform.parent = transform;
		effect.transform.localPosition = new Vector3(0, 0.002f*-1, 0);
		effect.transform.localScale = this.gameObject.transform.localScale;
		MeshFilter mf = effect.GetComponent("MeshFilter") as MeshFilter;
		MeshFilter mp = this.gameObject.GetComponent("MeshFilter") as MeshFilter;
		mf.mesh = mp.sharedMesh;
		// Only Logo02 changes emission; other objects keep the prefab's rate.
		if(gameObject.name=="Logo02")
		{
			effect.particleEmitter.minEmission = 45;
			effect.particleEmitter.maxEmission = 50;
		}

		oldalpha = transform.localScale.y;
	}

	public IEnumerator ParticlesEmit()
	{
		effect.particleEmitter.emit = true;
		yield return new WaitForSeconds(1);
		effect.particleEmitter.emit = false;
		yield return new WaitForSeconds(1);

		Destroy(effect);
		// Destroying this component ends its Update checks; the GameObject stays.
		Destroy(this);
	}

	public void Update()
	{
		var cur = transform.localScale.y;

		// Fires only while scale is rising and above 0.04, e.g. 0.02 then 0.05 triggers it, while
		// a falling 0.06 then 0.05 does not.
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
