/*
 * Works like the torch effect, but it also plays an enable sound, and each cell it hits is
 * dispersed instead of burned. Start stops cursor following, shrinks the object over half a second
 * and finds its cell on the "Pieces" layer from the anchor-local position. DoMagic turns game mode
 * off and disperses the start cell. It then disperses the eight neighbouring cells and the twelve
 * outer-ring cells, one cell per frame. Two seconds later it turns game mode back on and hands
 * destruction to the MagicAction. Start moves the object to z = -1 once half a second has passed.
 */
using UnityEngine;
using System.Collections;
using System;


[Serializable]
public class MagicVoodoo : MonoBehaviour
{
	public string enableSound = "MD7EnableSound";
	public MagicAction magicAction;
	private LayerPieces layerPieces;
	public int fps = 30;
	private float dTime;
	private Vector2 startvCR;
	/// <summary>
	/// Indices 0 to 7 are the cells next to the start; indices 8 to 19 are the outer ring that the
	/// second loop walks.
	/// </summary>
	private Vector2 [] directionDestruct = 
			{
				new Vector2(-1, -1), new Vector2(-1, 0),  new Vector2(-1, 1) ,  new Vector2(0, 1) ,
				new Vector2(1, 1) ,  new Vector2(1, 0) ,  new Vector2(1, -1) ,  new Vector2(0, -1) ,
				new Vector2(-2, -1), new Vector2(-2, 0) , new Vector2(-2, 1) ,  new Vector2(-1, 2) ,
				new Vector2(0, 2),   new Vector2(1, 2)  , new Vector2(2, 1) ,   new Vector2(2, 0) ,
				new Vector2(2, -1) , new Vector2(1, -2) , new Vector2(0, -2) ,  new Vector2(-1, -2)
			};
			
	//--------------------------------------------------------------------------

	public IEnumerator Start()
	{
		magicAction.followCursor = false;
		layerPieces = (LayerPieces) GlSingleton.I().GetGA().GetLayer("Pieces");
		
		iTween.scaleTo(this.gameObject, new Hashtable { {"time", 0.5f}, {"scale", new Vector3(0.05f, 0.05f, 0.05f)},
			{"transition", "linear"} });
		
		Vector3 vl = layerPieces.elAnchor.transform.InverseTransformPoint(this.gameObject.transform.position);
		startvCR = layerPieces.GetCRObject(vl);
		
		((SoundUtils)GlSingleton.I().Get("SoundUtils") ).PlaySound(null, enableSound);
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
		GlSingleton.I().GetGA().DisperseBlock(startvCR);
		yield return null;
		
		int dx;
		// This loop only takes the first eight offsets and yields one frame after each, so the
		// ring spreads frame by frame and not by dTime.
		for(dx = 0; dx < 8; ++dx) // disperse circle
		{
			Vector2 vcCurrent = startvCR + directionDestruct[dx]; 
			GlSingleton.I().GetGA().DisperseBlock(vcCurrent);
			yield return null;
		}
		
		// The first loop already ends with dx at 8, so the second loop starts at the first
		// outer-ring offset.
		dx = 8; 
		
		for(; dx < directionDestruct.Length; ++dx) // disperse outer ring
		{
			Vector2 vcCurrent = startvCR + directionDestruct[dx]; 
			GlSingleton.I().GetGA().DisperseBlock(vcCurrent);
			yield return null;
		}
		
		// The two-second pause holds game mode off after the last dispersal, before the device is
		// removed.
		yield return new WaitForSeconds(2.0f);
		DestroyNow();
		yield break;
	}
	
	//--------------------------------------------------------------------------
	
	public void DestroyNow()
	{
		Msg.Call("GameModeOn");
		magicAction.StartCoroutine(magicAction.DestroyDevice());
	}
	
	//--------------------------------------------------------------------------
	
	public void Main()
	{
	}
}
