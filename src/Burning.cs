/*
 * Plays a burn-away on the attached object in three timed stages. First it spawns a fire particle
 * effect at the object and tints the object black over proctime seconds. Then it stops the
 * effect's emission and shrinks the object to 5% of its scale over another proctime. Last it moves
 * the object to z = -1, stops its tweens, and after one more second destroys both the effect and
 * the object, so the whole run lasts 2 * proctime + 1 seconds.
 */
using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class Burning : MonoBehaviour
{
	/// <summary>
	/// Length of each of the two tween stages in seconds; with the default of 1 the burn lasts
	/// about 3 seconds.
	/// </summary>
	public float proctime = 1f;

	private GameObject effectPrefab;

	private Vector3 targetScale;

	public IEnumerator Start()
	{
		effectPrefab = UnityEngine.Object.Instantiate(GlSingleton.I().GetGO("FireParticle4"), base.transform.position, base.transform.rotation) as GameObject;
		// The effect sits 0.1 lower in z than where it was spawned, apart from the object it
		// burns.
		float effectZ = effectPrefab.transform.localPosition.z - 0.1f;
		Vector3 effectPos = effectPrefab.transform.localPosition;
		effectPos.z = effectZ;
		effectPrefab.transform.localPosition = effectPos;
		iTween.colorTo(base.gameObject, new Hash { { "time", proctime }, { "color", Color.black } });
		yield return new WaitForSeconds(proctime);
		effectPrefab.particleEmitter.emit = false;
		// The target is taken from the current scale: a scale of (2, 2, 1) shrinks to (0.1, 0.1,
		// 0.05).
		targetScale = base.transform.localScale * 0.05f;
		iTween.scaleTo(base.gameObject, new Hash { { "time", proctime }, { "scale", targetScale } });
		yield return new WaitForSeconds(proctime);
		int finalZ = -1;
		Vector3 finalPos = base.transform.position;
		finalPos.z = finalZ;
		base.transform.position = finalPos;
		iTween.stop(base.gameObject);
		yield return new WaitForSeconds(1f);
		UnityEngine.Object.Destroy(effectPrefab);
		UnityEngine.Object.Destroy(base.gameObject);
		yield break;
	}

	public void Main()
	{
	}
}
