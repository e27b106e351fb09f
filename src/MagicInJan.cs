/*
 * Recolours pieces to match the cell under the object. Start shrinks the object, locates the cell
 * on the "Pieces" layer, plays the sound and starts DoMagic. DoMagic switches game mode off,
 * applies SetColorSame at that cell, waits one second and calls DestroyNow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class MagicInJan : MonoBehaviour
{
	public string enableSound = "RainbowSound";

	public MagicAction magicAction;

	private LayerPieces layerPieces;

	private Vector2 startvCR;

	private int epicentreWeight;

	public IEnumerator Start()
	{
		magicAction.followCursor = false;
		layerPieces = (LayerPieces)GlSingleton.I().GetGA().GetLayer("Pieces");
		GameObject gameObject = this.gameObject;
		Hashtable hashtable;
		iTween.scaleTo(gameObject, hashtable = new Hash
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
		Vector3 anchorPos;
		// The position is converted to anchor-local space, then to the column/row cell that
		// DoMagic passes to SetColorSame.
		startvCR = layerPieces.GetCRObject(anchorPos = layerPieces.elAnchor.transform.InverseTransformPoint(this.gameObject.transform.position));
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(null, enableSound);
		StartCoroutine(DoMagic());
		yield return new WaitForSeconds(0.5f);
		Vector3 position = this.gameObject.transform.position;
		position.z = -1;
		this.gameObject.transform.position = position;
	}

	public IEnumerator DoMagic()
	{
		Msg.Call("GameModeOff");
		// The cell found in Start is the only input to the recolouring.
		layerPieces.SetColorSame(startvCR);
		yield return new WaitForSeconds(1f);
		DestroyNow();
	}

	public void DestroyNow()
	{
		// This turns game mode back on after the GameModeOff in DoMagic, then lets magicAction run
		// DestroyDevice.
		Msg.Call("GameModeOn");
		magicAction.StartCoroutine(magicAction.DestroyDevice());
	}

	public void Main()
	{
	}
}
