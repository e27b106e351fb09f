/*
 * When started, it stops its MagicAction from following the cursor, shrinks the object to 0.05
 * scale over half a second, and turns the object's position into a cell on the "Pieces" layer.
 * DoMagic then turns game mode off and burns that cell and each offset cell in order, pacing one
 * burn per step. After that it waits two seconds, turns game mode back on and lets the MagicAction
 * destroy the device. Meanwhile, after half a second, Start moves the object to z = -1.
 */
using UnityEngine;
using System.Collections;
using System;


[Serializable]
public class MagicTorch : MonoBehaviour
{
	public MagicAction magicAction;
	private LayerPieces layerPieces;
	public int fps = 30;
	private float dTime;
	private Vector2 startvCR;
	/// <summary>
	/// Offsets from the start cell, in burn order: the first eight are the cells next to it, and
	/// the last twelve form an outer ring at distance two.
	/// </summary>
	private Vector2 [] directionDestruct = 
			{
				new Vector2(-1, -1), new Vector2(-1, 0), new Vector2(-1, 1) , new Vector2(0, 1) ,
				new Vector2(1, 1) , new Vector2(1, 0) , new Vector2(1, -1) , new Vector2(0, -1) ,
				new Vector2(-2, -1), new Vector2(-2, 0), new Vector2(-2, 1) ,
				new Vector2(-1, 2) , new Vector2(0, 2),  new Vector2(1, 2) , new Vector2(2, 1),
				new Vector2(2, 0) ,  new Vector2(2, -1) , new Vector2(1, -2) , new Vector2(0, -2) ,
				new Vector2(-1, -2) 
			};
			
	//--------------------------------------------------------------------------

	public IEnumerator Start()
	{
		magicAction.followCursor = false;
		layerPieces = (LayerPieces) GlSingleton.I().GetGA().GetLayer("Pieces");
		
		iTween.scaleTo(this.gameObject, new Hashtable { {"time", 0.5f}, {"scale", new Vector3(0.05f, 0.05f, 0.05f)},
			{"transition", "linear"} });
		
		// The cell lookup works in the anchor's local space, so the world position is converted
		// first.
		Vector3 vl = layerPieces.elAnchor.transform.InverseTransformPoint(this.gameObject.transform.position);
		startvCR = layerPieces.GetCRObject(vl);
		// Step length in seconds; with fps 30 each burn step lasts about 0.033 s.
		dTime = 1.0f / fps;
		StartCoroutine(DoMagic());
		yield return new WaitForSeconds(0.5f);
		
		Vector3 vl1 = this.gameObject.transform.position;
		vl1.z = -1;
		this.gameObject.transform.position = vl1;
		
		yield break;
	}

	//--------------------------------------------------------------------------
		
	public IEnumerator DoMagic()
	{
		Msg.Call("GameModeOff");
		GlSingleton.I().GetGA().BurnPiece(startvCR);
		yield return null;
		
		float fTime, fDifTime;
		Vector2 vcCurrent;
		
		for(int dx = 0; dx < directionDestruct.Length; ++dx)
		{
			// The deadline is taken before the burn, so the wait only covers what is left of
			// dTime; if the burn overran, the loop yields a single frame.
			fTime = Time.time + dTime;
			
			vcCurrent = startvCR + directionDestruct[dx]; 
			GlSingleton.I().GetGA().BurnPiece(vcCurrent);
						
			fDifTime = fTime - Time.time;
			if(fDifTime > 0)
				yield return new WaitForSeconds(fDifTime);
			else
				yield return null;
		}
		
		yield return new WaitForSeconds(2.0f);
		DestroyNow();
		yield break;
	}
	
	//--------------------------------------------------------------------------
	
	public void DestroyNow()
	{
		// Pairs with the GameModeOff sent at the start of DoMagic.
		Msg.Call("GameModeOn");
		magicAction.StartCoroutine(magicAction.DestroyDevice());
	}
	
	//--------------------------------------------------------------------------
	
	public void Main()
	{
	}
}
