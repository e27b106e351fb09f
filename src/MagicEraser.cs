/*
 * Removes the eraser when either the DropMagicDevice or the ForcedHide message arrives: it stops
 * its tweens and adds a Shrinker.
 */
using UnityEngine;

[System.Serializable]
public class MagicEraser : MonoBehaviour
{
	public void OnEnable()
	{
		Msg.AddListener("DropMagicDevice", DropMagicDevice);
		Msg.AddListener("ForcedHide", DropMagicDevice);
	}

	public void OnDisable()
	{
		// Unsubscribing here keeps a disabled object from still reacting to these messages.
		Msg.RemoveListener("DropMagicDevice", DropMagicDevice);
		Msg.RemoveListener("ForcedHide", DropMagicDevice);
	}

	public void DropMagicDevice()
	{
		iTween.stop(gameObject);
		gameObject.AddComponent(typeof(Shrinker));
	}

	public void Main()
	{
	}
}
