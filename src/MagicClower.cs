/*
 * Triggers the drop-all effect at the cell under the device. Start shrinks it, finds its cell,
 * adds a CameraWay component, plays the enable sound and starts DoMagic. DoMagic switches game
 * mode off, calls SetDropAll on that cell, and one second later DestroyNow turns game mode back on
 * and has magicAction destroy the device.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

[System.Serializable]
public class MagicClower : MonoBehaviour
{
	public string enableSound = "MD6EnableSound";
	public MagicAction magicAction;
	private LayerPieces layerPieces;
	private Vector2 startvCR;

	public IEnumerator Start()
	{
		magicAction.followCursor = false;
		
		layerPieces = (LayerPieces)GlSingleton.I().GetGA().GetLayer("Pieces");
		iTween.scaleTo(gameObject, new Hash
		{
			{
				"time",
				0.5f
			},
			{
				"scale",
				new Vector3(0.05f, 0.05f, 0.05f)
			},
			{
				"transition",
				"linear"
			}
		});
		Vector3 _anchorVect = layerPieces.elAnchor.transform.InverseTransformPoint(gameObject.transform.position);
		// Must be set before DoMagic starts, since DoMagic reads it before its first yield.
		startvCR = layerPieces.GetCRObject(_anchorVect);
		gameObject.AddComponent("CameraWay");
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(null, enableSound);
		StartCoroutine_Auto(DoMagic());
		yield return new WaitForSeconds(0.5f);
		
		Vector3 position = gameObject.transform.position;
		position.z = -1;
		gameObject.transform.position = position;
		yield break;
	}

	public IEnumerator DoMagic()
	{
		Msg.Call("GameModeOff");
		layerPieces.SetDropAll(startvCR);
		yield return new WaitForSeconds(1.0f);
		DestroyNow();
		yield break;
	}

	public void DestroyNow()
	{
		Msg.Call("GameModeOn");
		magicAction.StartCoroutine_Auto(magicAction.DestroyDevice());
	}

	public void Main()
	{
	}
}
