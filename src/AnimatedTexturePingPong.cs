/*
 * Animates a sprite sheet back and forth between cell and cell+totalcells-1 on a coroutine that
 * ticks at fps. OnEnable computes the cell size and starts DoAnimation, and OnDisable stops it.
 * Start resets the position and sets iDo, and no frame is drawn until then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class AnimatedTexturePingPong : MonoBehaviour
{
	
	public int fps = 20;
	public int col;
	public int row;
	public int cell;
	public int totalcells;
	public bool iDo = false;
	private float dTime = default(float);
	private Vector2 offset = default(Vector2);
	public int index;
	public int oldindex;
	public int offsind = 1;
	private Vector2	cellsize;
	
	public void Start ()
	{
		cellsize =  new Vector2(1f / col, 1f / row);
		// No frame is expected to reach this value, so the first call always draws.
		oldindex = 999;
		index =  0;
		offsind  = 1;
		iDo = true;
	}
	
	public void OnDisable ()
	{
		StopCoroutine("DoAnimation");
	}
	
	public void OnEnable ()
	{
		cellsize =  new Vector2(1f / col, 1f / row);
		dTime =  1f / fps;
		StartCoroutine("DoAnimation");
	}
	
	public IEnumerator DoAnimation ()
	{
		while (true) 
		{
			// The deadline is taken before drawing, so the wait below subtracts the time the work
			// took.
			float nextTime = Time.time + dTime;
			if (iDo) 
			{
				SetTextureAnimation(index);
				index = checked(index + offsind);
				// At each end the index is clamped and reversed, and SetTextureAnimation skips the
				// repeat, so the end cell holds for two ticks; with cell 2 and totalcells 3 the
				// run is 2,3,4,4,3,2,2,3.
				if (index > checked(totalcells + cell - 1)) 
				{
					index = checked(totalcells + cell - 1);
					offsind = -1;
				}
				
				if (index < cell) 
				{
					index  = cell;
					offsind  = 1;
				}
				
			}
			
			float wait = nextTime - Time.time;
			if (wait > 0f) 
			{
				yield return new WaitForSeconds(wait);
			}
			else 
			{
				yield return null;
			}
		}
	}
	
	public void SetTextureAnimation (int ind)
	{
		if (ind != oldindex) 
		{
			oldindex = ind;
			// ind already includes cell.
			int indexX = ind % col;
			// Rows are counted from the top, so the Y offset is flipped from the bottom-left UV
			// origin.
			int indexY = ind / col;
			offset = new Vector2(indexX * cellsize.x, 1f - cellsize.y - indexY * cellsize.y);
			renderer.material.SetTextureOffset("_MainTex", offset);
			renderer.material.SetTextureScale("_MainTex", cellsize);
		}
	}
	
	public void Main ()
	{
	}
	
}
