/*
 * Explodes a block of grid cells around the object. Start shrinks the object, finds its cell,
 * spawns a particle effect and starts DoMagic. DoMagic explodes the centre cell at once, then one
 * offset cell per frame, inner ring first and then the outer ring. DestroyNow removes the effect,
 * restores game mode and hands teardown to magicAction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class MagicMaple : MonoBehaviour
{
	public string enableSound = "MD10EnableSound";

	public MagicAction magicAction;

	public int fps = 50;

	private LayerPieces layerPieces;

	private float dTime;

	private Vector2 startvCR;

	/// <summary>
	/// Entries 0 to 7 are the eight neighbours at distance one. Entries 8 to 19 are the 5x5 ring
	/// without its four corners.
	/// </summary>
	private Vector2[] directionDestruct = new Vector2[20]
	{
		new Vector2(-1f, -1f),
		new Vector2(-1f, 0f),
		new Vector2(-1f, 1f),
		new Vector2(0f, 1f),
		new Vector2(1f, 1f),
		new Vector2(1f, 0f),
		new Vector2(1f, -1f),
		new Vector2(0f, -1f),
		new Vector2(-2f, -1f),
		new Vector2(-2f, 0f),
		new Vector2(-2f, 1f),
		new Vector2(-1f, 2f),
		new Vector2(0f, 2f),
		new Vector2(1f, 2f),
		new Vector2(2f, 1f),
		new Vector2(2f, 0f),
		new Vector2(2f, -1f),
		new Vector2(1f, -2f),
		new Vector2(0f, -2f),
		new Vector2(-1f, -2f)
	};

	private GameObject effectPrefab;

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
		startvCR = layerPieces.GetCRObject(anchorPos = layerPieces.elAnchor.transform.InverseTransformPoint(this.gameObject.transform.position));
		// The instance is kept in effectPrefab so that DestroyNow can remove it.
		effectPrefab = (GameObject)UnityEngine.Object.Instantiate(GlSingleton.I().GetGO("BombParticleMaple"), this.transform.position, this.transform.rotation);
		PlayEnableSound();
		dTime = 1f / (float)fps;
		StartCoroutine(DoMagic());
		yield return new WaitForSeconds(0.5f);
		Vector3 position = this.gameObject.transform.position;
		position.z = -1;
		this.gameObject.transform.position = position;
	}

	public void PlayEnableSound()
	{
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(null, enableSound);
	}

	public IEnumerator DoMagic()
	{
		Vector2 oTar = default(Vector2);
		Msg.Call("GameModeOff");
		// Only the centre uses ExplodeElementsNow.
		GlSingleton.I().GetGA().ExplodeElementsNow(startvCR);
		yield return null;
		// Each offset is added to the centre cell. For example, centre (3,4) plus (-2,-1) gives
		// cell (1,3). With one yield per cell, the whole sequence spans 21 frames.
		for (int i = 0; i < 8; i++)
		{
			oTar = startvCR + directionDestruct[i];
			GlSingleton.I().GetGA().ExplodeElements(oTar);
			yield return null;
		}
		for (int i = 8; i < directionDestruct.Length; i++)
		{
			oTar = startvCR + directionDestruct[i];
			GlSingleton.I().GetGA().ExplodeElements(oTar);
			yield return null;
		}
		DestroyNow();
	}

	public void DestroyNow()
	{
		// The particle instance created in Start is destroyed here.
		UnityEngine.Object.Destroy(effectPrefab);
		Msg.Call("GameModeOn");
		magicAction.StartCoroutine(magicAction.DestroyDevice());
	}

	public void Main()
	{
	}
}
