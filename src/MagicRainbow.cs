/*
 * Recolours board cells around the point where a rainbow artifact is dropped. Start finds the grid
 * cell under the object and chooses a colour weight. DoMagic applies that weight to twenty
 * surrounding cells, one per frame, while game mode is off. DestroyNow then restores game mode and
 * hands teardown to the owning MagicAction.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class MagicRainbow : MonoBehaviour
{
	public string enableSound = "RainbowSound";
	public MagicAction magicAction;
	public int fps = 30;
	private LayerPieces layerPieces;
	private float dTime;
	private Vector2 startvCR;
	
	/// <summary>
	/// The first 8 offsets are the ring touching the centre cell. The last 12 form the next ring
	/// out, without its four (±2,±2) corners. The centre cell itself is never recoloured.
	/// </summary>
	private Vector2[] directionDestruct = new Vector2[] {
	 new Vector2(-1,-1),
	 new Vector2(-1,0),
	 new Vector2(-1,1),
	 new Vector2(0,1),
	 new Vector2(1,1),
	 new Vector2(1,0),
	 new Vector2(1,-1),
	 new Vector2(0,-1),
	 new Vector2(-2,-1),
	 new Vector2(-2,0),
	 new Vector2(-2,1),
	 new Vector2(-1,2),
	 new Vector2(0,2),
	 new Vector2(1,2),
	 new Vector2(2,1),
	 new Vector2(2,0),
	 new Vector2(2,-1),
	 new Vector2(1,-2),
	 new Vector2(0,-2),
	 new Vector2(-1,-2)
	};
	
	
	
	
	private int epicentreWeight;
	
	
	public IEnumerator Start()
	{	       
	    magicAction.followCursor = false;
	    layerPieces = GlSingleton.I().GetGA().GetLayer("Pieces") as LayerPieces;
	    iTween.scaleTo( gameObject, iTween.Hash( "time", 0.5f, "scale", new Vector3(0.05f, 0.05f, 0.05f), "transition", "linear") );
	    
	    Vector3 lpos = layerPieces.elAnchor.transform.InverseTransformPoint( gameObject.transform.position );
	    startvCR = layerPieces.GetCRObject( lpos );
	    
	    SoundUtils sutils = GlSingleton.I().Get("SoundUtils") as SoundUtils;
	    sutils.PlaySound( null, enableSound );
	      
	    dTime = 1f/fps;
	    Element element = layerPieces.GetElement( startvCR, String.Empty );	    
	    // Uses the target cell's weight unless the cell is empty, has weight 0 or has eldetonate
	    // 3; in those cases a random weight is drawn.
	    if( element != null && element.elweight != 0 && element.eldetonate != 3 )
	     epicentreWeight = element.elweight;
	    else
	     epicentreWeight = GlSingleton.I().GetGA().GetRandomWeight();	     
	    
	    StartCoroutine( DoMagic() );
	   
	   // After the 0.5 s scale tween, the object is moved to z = -1.
	   yield return new WaitForSeconds( 0.5f );
	   
	   int zpos;
	   Vector3 magPos;
	   zpos = -1;
	   Vector3 position = gameObject.transform.position;position.z = zpos;
	   magPos = gameObject.transform.position = position;
	}
	
	
	public IEnumerator DoMagic()
	{
	  Msg.Call("GameModeOff");
	  
	  for( int i=0; i < 8; i++ )
	  {
	   GlSingleton.I().GetGA().ColorElements( startvCR  + directionDestruct[i], epicentreWeight );
	   yield return null;
	  }
	  
	  for( int i=8; i < directionDestruct.Length; i++ )
	  {
	   GlSingleton.I().GetGA().ColorElements( startvCR + directionDestruct[i], epicentreWeight );
	   yield return null;
	  }
	  
	  DestroyNow();
	  yield return null;
	}
	
	
	
	public void DestroyNow()
	{
	    Msg.Call("GameModeOn");	
	    magicAction.StartCoroutine( magicAction.DestroyDevice() );
	}
	
	
	public void Main()
	{
	}
}
