/*
 * Clears a diagonal strip of the board for a sword artifact. Start turns the drop point into a
 * grid cell, walks up-right to the board edge and places a lightning effect tilted -45 degrees
 * along that diagonal. It also chooses which side gets a second exploded column. DoMagic walks
 * back down-left, exploding two cells per step at a paced rate, and DestroyNow removes the effect
 * and hands control back to the owning MagicAction.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class MagicSword : MonoBehaviour
{
	public string enableSound = "MD2EnableSound";
	public MagicAction magicAction;
	public int fps = 50;
	
	LayerPieces layerPieces;
	float dTime;
	
	GameObject effectPrefab;
	
	Vector2 startvCR;
	Vector2 checkVector;
	
	Vector3 startpos;
	int swordup;
	
	public IEnumerator Start()
	{
	    magicAction.followCursor = false;
	    layerPieces = GlSingleton.I().GetGA().GetLayer("Pieces") as LayerPieces;
	    iTween.scaleTo( gameObject, iTween.Hash( "time", 0.5f, "scale", new Vector3(0.05f, 0.05f, 0.05f), "transition", "linear") );
	    
	    Vector3 lpos = layerPieces.elAnchor.transform.InverseTransformPoint( gameObject.transform.position );
	    startvCR = layerPieces.GetCRObject( lpos );
	    checkVector = startvCR;
	    
	    // Steps by (+1,+1) until either coordinate reaches the area size; for example, (3,5) on a
	    // 10 by 8 area stops at (6,8).
	    while( checkVector.x < GlSingleton.I().GetInt("GameAreaWidth") && checkVector.y < GlSingleton.I().GetInt("GameAreaHeight") )
	     checkVector += new Vector2( 1,1 );

	    Vector3 lpos2 = layerPieces.GetXYObject( Vector3.zero, checkVector);
	    Vector3 pos2 = layerPieces.elAnchor.transform.TransformPoint( lpos2 );
	    
	    effectPrefab = Instantiate( GlSingleton.I().GetGO("VerticalLightning2") ) as GameObject;
	    effectPrefab.transform.position = pos2;
	    
	    float tmp1;
	    // Shifts the effect's x by its height above the object, which keeps it on the 45 degree
	    // line through the object.
	    tmp1 = gameObject.transform.position.x + (pos2.y - gameObject.transform.position.y);
	    Vector3 effectPos; effectPos = effectPrefab.transform.position;
	    effectPos.x = tmp1;
	    effectPrefab.transform.position = effectPos;
	    effectPrefab.transform.Rotate( 0, 0, -45 );
	    
	    // With lpos (1,2) and lpos2 (4,6): dx = 3, dy = 3, cy = -1, so swordup is 1 and the second
	    // column is at x + 1.
	    float dx = lpos2.x - lpos.x;
	    float dy = lpos2.y - dx;
	    float cy = lpos.y - dy;
	    if( cy < 0 )
	     swordup = 1;
	    else
	     swordup = -1;
	    
	    PlayEnableSound();
	      
	    dTime = 1f/fps;
	    
	    StartCoroutine( DoMagic() );
	   
	   yield return new WaitForSeconds( 0.5f );
	   
	   int zpos;
	   Vector3 magPos;
	   zpos = -1;
	   Vector3 position = gameObject.transform.position;position.z = zpos;
	   magPos = gameObject.transform.position = position;
	}
	
	public void PlayEnableSound()
	{
	    SoundUtils sutils = GlSingleton.I().Get("SoundUtils") as SoundUtils;
	    sutils.PlaySound( null, enableSound );			
	}
	
	public IEnumerator DoMagic()
	{
	  Msg.Call("GameModeOff");
	  float start, elapsed;
	  
	  // Each step aims to last dTime (0.02 s at 50 fps). The remaining time is waited, or one
	  // frame if the explosions took longer.
	  start = Time.time + dTime;
	  while( checkVector.x >= 1 && checkVector.y >= 1 )
	  {
	   GlSingleton.I().GetGA().ExplodeElements(checkVector);
	   Vector2 tmp = checkVector + new Vector2(swordup, 0);
	   GlSingleton.I().GetGA().ExplodeElements(tmp);
	   
	   checkVector -= new Vector2(1,1);
	   
	   elapsed = start - Time.time;
	   if( elapsed > 0 )
	    yield return new WaitForSeconds( elapsed );
	   else
	    yield return null;
	  
	   start = Time.time + dTime;
	  }
	  
	  yield return new WaitForSeconds( 0.6f );
	  
	  DestroyNow();
	  yield return null;
	}
	
	
	public void DestroyNow()
	{
	    Destroy( effectPrefab );
	    Msg.Call("GameModeOn");	
	    magicAction.StartCoroutine( magicAction.DestroyDevice() );
	}
	
	
	public void Main()
	{
	}
}
