/*
 * Passes mouse events on the border cell at pos to the element at that position in the "Pieces"
 * layer. Hovering sends ScaleUp or ScaleDown to its sprite unless eldetonate is 3, and a click
 * starts an explosion at pos.
 */
using UnityEngine;

[System.Serializable]
public class BorderInGame : MonoBehaviour
{
	public Vector2 pos;
	private LayerPieces layerPieces;

	public void Start()
	{
		layerPieces = (LayerPieces)GlSingleton.I().GetGA().GetLayer("Pieces");
	}

	public void OnMouseEnter() 
	{
		Element el = layerPieces.GetElement(pos, "");
		if (el!=null && (el.elsprite && el.eldetonate != 3)) 
		{
			el.elsprite.BroadcastMessage("ScaleUp", null, SendMessageOptions.DontRequireReceiver); 
		}
	}

	public void OnMouseExit() 
	{
		Element el = layerPieces.GetElement(pos, "");
		if (el!=null && (el.elsprite && el.eldetonate != 3)) 
		{
			el.elsprite.BroadcastMessage("ScaleDown", null, SendMessageOptions.DontRequireReceiver); 
		}
	}
	
	public void OnMouseDown() {
		GlSingleton.I().GetGA().StartExplosive(pos);
	}
}
