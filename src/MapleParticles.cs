/*
 * Spawns a ring of 18 prefab instances around this object's position in the XY plane, each
 * parented to this object with a random roll and a random uniform scale between 0.15 and 0.25.
 */
using UnityEngine;
using System;
using Boo.Lang;

[System.Serializable]
public class MapleParticles : MonoBehaviour
{
	public MapleParticles()
	{
	}

	public void Start()
	{
		GameObject prefab = (GameObject) Resources.Load("Effect/MapleParticle_prefab");
		float radius = 0.6f;
		float angle = 90f;
		Vector3 position = this.transform.position;
		GameObject particle = null;

		for (int i = 0; i < 18; i++)
		{
			// Angle starts at 90 and drops 20 each step, so the first instance sits at (x, y+0.6)
			// and the ring runs clockwise through a full 360 degrees.
			Vector3 position2 = new Vector3(radius * Mathf.Cos(angle * 0.017453292f) + position.x, radius * Mathf.Sin(angle * 0.017453292f) + position.y, position.z);
			particle = (GameObject) UnityEngine.Object.Instantiate(prefab, position2, Quaternion.identity);
			particle.transform.parent = this.gameObject.transform;
			particle.transform.Rotate(0f, 0f, UnityEngine.Random.value * 360f);
			particle.transform.localScale = Vector3.one * (0.15f + UnityEngine.Random.value * 0.1f);
			angle -= 20f;
		}
	}

	public void Main()
	{
	}
}
