/*
 * Gives hover feedback to an object. On enter it grows by 5% of its starting scale, moves 0.03
 * right and plays a sound. On exit both changes are undone.
 */
using UnityEngine;

[System.Serializable]
public class IntroMouseOver : MonoBehaviour
{
	private Vector3 deltaScale;

	public void Start ()
	{
		// Computed once from the starting scale, so enter and exit add and remove the same amount,
		// e.g. scale 2 gives a step of 0.1.
		deltaScale = transform.localScale*0.05f;
		AudioSource au = gameObject.GetComponent("AudioSource") as AudioSource;
		if(!au) au = gameObject.AddComponent("AudioSource") as AudioSource;
		gameObject.audio.playOnAwake = false;
		MeshCollider bc = gameObject.GetComponent("MeshCollider") as MeshCollider;
		// OnMouseEnter and OnMouseExit need a collider, so one is added when missing.
		if(!bc) bc = gameObject.AddComponent("MeshCollider") as MeshCollider;
	}

	public void OnMouseEnter ()
	{
		transform.localScale += deltaScale;
		Vector3 pos = transform.localPosition;
		pos.x += 0.03f;
		transform.localPosition = pos;
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(gameObject, "ButtonOverSound");
	}

	public void OnMouseExit ()
	{
		Vector3 pos = transform.localPosition;
		pos.x -= 0.03f;
		transform.localPosition = pos;
		transform.localScale -= deltaScale;
	}

	public void Main ()
	{
	}
}
