/*
 * Turns the object into a bee-launching effect on the "Pieces" grid. Start stops cursor following,
 * shrinks the object with iTween, finds the grid cell under it, plays the enable sound and spawns
 * four bees from that cell's centre. It then starts DoMagic, which switches game mode off for two
 * seconds. DestroyNow switches game mode back on and hands teardown to magicAction's DestroyDevice
 * coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class MagicHoney : MonoBehaviour
{
	public string enableSound = "MD9EnableSound";

	public MagicAction magicAction;

	public int fps = 30;

	private LayerPieces layerPieces;

	private float dTime;

	private Vector2 startvCR;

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
		// The world position is moved into the anchor's local space before GetCRObject maps it to
		// a column/row cell, which is kept in startvCR.
		startvCR = layerPieces.GetCRObject(anchorPos = layerPieces.elAnchor.transform.InverseTransformPoint(this.gameObject.transform.position));
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(null, enableSound);
		Vector3 cellWorldPos = layerPieces.elAnchor.transform.TransformPoint(layerPieces.GetXYObject(Vector3.zero, startvCR));
		GameObject bee = null;
		FlyBee flyBee = null;
		int beeAngle = 0;
		// The four bees face 0, -90, -180 and -270 degrees and take envdirect[0] to envdirect[3],
		// so envdirect needs at least four entries.
		for (int i = 0; i < 4; i++)
		{
			bee = (GameObject)UnityEngine.Object.Instantiate(GlSingleton.I().GetGO("BeeParticle0"));
			bee.tag = "nomerge";
			bee.transform.parent = layerPieces.elAnchor.transform;
			// Bee size is multiplied by elSize so it matches the board's element scale.
			bee.transform.localScale = bee.transform.localScale * layerPieces.elSize;
			bee.transform.localPosition = layerPieces.GetXYObject(Vector3.zero, startvCR);
			Vector3 localPosition = bee.transform.localPosition;
			localPosition.z = 1.5f * -1;
			bee.transform.localPosition = localPosition;
			bee.transform.Rotate(0f, 0f, beeAngle);
			beeAngle -= 90;
			// currentlayer and directionLaunch must be set before Do, which starts the flight.
			flyBee = (FlyBee)bee.AddComponent("FlyBee");
			flyBee.currentlayer = layerPieces;
			flyBee.directionLaunch = layerPieces.envdirect[i];
			flyBee.Do();
		}
		dTime = 1f / (float)fps;
		StartCoroutine(DoMagic());
		// This waits as long as the 0.5 s shrink tween, then sets world z to -1; DoMagic keeps
		// running alongside.
		yield return new WaitForSeconds(0.5f);
		Vector3 position = this.gameObject.transform.position;
		position.z = -1;
		this.gameObject.transform.position = position;
	}

	public IEnumerator DoMagic()
	{
		Msg.Call("GameModeOff");
		yield return new WaitForSeconds(2f);
		DestroyNow();
	}

	public void DestroyNow()
	{
		Msg.Call("GameModeOn");
		magicAction.StartCoroutine(magicAction.DestroyDevice());
	}

	public void Main()
	{
	}
}
