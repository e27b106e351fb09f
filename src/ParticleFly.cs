using System;
using UnityEngine;

/// <summary>
/// Moves an exploded fragment outward along its direction in the board's XY plane. It starts at
/// power * 0.02 units a second (power read as a push on a unit mass for one 0.02 s physics step:
/// 110 gives 2.2) and slows down linearly, stopping at radius units from the start. It never
/// destroys its object: Shrinker removes this component and destroys the object.
/// </summary>
[Serializable]
public class ParticleFly : MonoBehaviour
{
	/// <summary>
	/// Defaults as in Exploder; Fly takes the values of the registered Exploder.
	/// </summary>
	private float radius = 5f;
	private float power = 110f;

	private Vector3 direction;
	private float speed;
	private float distance;

	public void Fly(Vector2 dir)
	{
		GlSingleton gl = GlSingleton.I();
		if (gl.Cont("Exploder"))
		{
			Exploder exploder = gl.Get("Exploder") as Exploder;
			radius = exploder.radius;
			power = exploder.power;
		}
		direction = new Vector3(dir.x, dir.y, 0).normalized;
		speed = power * 0.02f;
		distance = 0;
	}

	public void Update()
	{
		float left = radius - distance;
		if (left <= 0) return;
		float step = Mathf.Min(left, speed * left / radius * Time.deltaTime);
		distance += step;
		transform.localPosition = transform.localPosition + direction * step;
	}
}
