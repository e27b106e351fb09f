/*
 * Points a mesh's UVs at one cell of a texture atlas. The grid size and the sprite index come from
 * fields and are applied at Start.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class CubeAtlasTexture : MonoBehaviour
{
	
	public int texWidth = 1;
	public int texHeight = 1;
	public int sprite = 0;
	public Vector2[] newuv;
	
	public void Start ()
	{
		SetAtlasTexture();
	}
	
	public void SetAtlasTexture ()
	{
		MeshFilter mesh = gameObject.GetComponent("MeshFilter") as MeshFilter;
		if (mesh) 
		{
			newuv = GetTexUV(texWidth, texHeight, sprite);
			mesh.mesh.uv  = newuv;
		}
		
	}
	
	/// <summary>
	/// Cells are numbered row by row from the top-left. With texX 4, texY 2 and texN 5, the cell
	/// spans u 0.25 to 0.5 and v 0 to 0.5.
	/// </summary>
	public static Vector2[] GetTexUV (int texX, int texY, int texN)
	{
		Vector2	cellsize = new Vector2(1f / texX, 1f / texY);
		int indexX = texN % texX;
		int indexY = texN / texX;
		float fX = indexX * cellsize.x;
		float fX2 = fX + cellsize.x;
		float fY = 1f - indexY * cellsize.y;
		float fY2 = fY - cellsize.y;
		Vector2 topLeft = new Vector2(fX, fY);
		Vector2 topRight = new Vector2(fX2, fY);
		Vector2 bottomLeft = new Vector2(fX, fY2);
		Vector2 bottomRight = new Vector2(fX2, fY2);
		// Returns 24 entries, one per vertex, and the length must equal the mesh's vertex count
		// for the assignment to take.
		return new Vector2[24]{topLeft, topRight, bottomLeft, bottomRight, bottomLeft, bottomRight, bottomLeft, bottomRight, topLeft, topRight, topLeft, topRight, topLeft, bottomRight, topRight, bottomLeft, topLeft, bottomRight, topRight, bottomLeft, topLeft, bottomRight, topRight, bottomLeft};
	}
	
	public void Main ()
	{
	}
	
}
