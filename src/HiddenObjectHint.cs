/*
 * Drives a hint meter by scrolling the material's texture offset, with level holding the current
 * offset. Fill runs in 101 steps from 0 to 0.5; at 0.25 s a step that takes about 25 s.
 */
using UnityEngine;
using System;
using System.Collections;
using Boo.Lang;

[System.Serializable]
public class HiddenObjectHint : MonoBehaviour {
	public bool enable;
	public float level;

	private Material mat;

	public void Start () {
		mat =  this.gameObject.renderer.material;
		SetTex(0.5f);
	}

	public IEnumerator Fill(float t) {
		for (var i = 0; i <= 100; ++i) {
			SetTex(i * 0.005f);
			yield return new WaitForSeconds(t);
		}
		yield break;
	}

	public void FillHint() {
		// Stopping "Fill" by name works because ResetHint starts it by name.
		StopCoroutine("Fill");
		SetTex(0.5f);
		this.gameObject.AddComponent(typeof(MagicParticles));
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(null, "MDMaxSound");
	}

	public void ResetHint() {
		if (enable)
			StartCoroutine("Fill", 0.25f);	
	}

	public void SetTex(float offset) {
		level = offset;
		mat.mainTextureOffset = new Vector2(0, offset*-1);
	}
}
