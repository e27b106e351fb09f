/*
 * Plays a sprite-sheet animation on the renderer's main texture by moving its offset and scale
 * across a grid of cells. StartAnimation stores the grid and turns on iAnimate, and Update then
 * redraws through SetTextureAnimation.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class AnimatedTexture : MonoBehaviour
{
	
	public bool iAnimate = false;
	public int col;
	public int row;
	public int cell;
	public int totalcells;
	public int fps = 10;
	public Vector2 offset;
	public int oldindex;
	
	
	public void Update ()
	{
		if (iAnimate) 
		{
			SetTextureAnimation(col, row, cell, totalcells, fps);
		}
		
	}
	
	public void StartAnimation (int _col, int _row, int _cell, int _totalcells, int _fps)
	{
		col = _col;
		row = _row;
		cell = _cell;
		totalcells = _totalcells;
		fps = _fps;
		iAnimate = true;
	}
	
	public void SetTextureAnimation (int _col, int _row, int _cell, int _totalcells, int _fps)
	{
		// This is the frame number from elapsed time, and checked makes an overflow throw; at fps
		// 10 and 2.35 s it is 23.
		int index = checked((int) (Time.time * _fps));
		if (index != oldindex) 
		{
			oldindex = index;
			// A zero totalcells throws here. With col 4, row 2, cell 0 and index 5, the cell is
			// column 1, row 1, at offset (0.25, 0).
			index = index % _totalcells;
			Vector2	cellsize = new Vector2(1f / _col, 1f / _row);
			int indexX = (index + _cell) % _col;
			int indexY = (index + _cell) / _col;
			offset = new Vector2(indexX * cellsize.x, 1f - cellsize.y - indexY * cellsize.y);
			renderer.material.SetTextureOffset("_MainTex", offset);
			renderer.material.SetTextureScale("_MainTex", cellsize);
		}
		
	}
	
	public void Main ()
	{
	}
	
}
