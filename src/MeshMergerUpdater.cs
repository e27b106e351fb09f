/*
 * Runs MeshMerger.Merge on this GameObject from a polling coroutine. Do raises the merge flag, and
 * DoMerge, started in OnEnable, checks that flag about fps times per second and merges at the end
 * of the frame. Init must run first to create the MeshMerger.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MeshMergerUpdater : MonoBehaviour {
	
	public bool merge = false;
	public int fps = 30;
	private MeshMerger meshMerger;
	
	private float dTime;
	private bool iDo = false;
	
	public void Init( Material meshMaterial )
	{
		merge = false;
		meshMerger = new MeshMerger( this.gameObject, meshMaterial );
	}
	
	public void Do()
	{
		if ( !iDo )
			merge = true;
	}
	
	public void OnDisable()
	{
		StopCoroutine("DoMerge");
		// A merge that was interrupted while waiting for the end of the frame is queued again, so
		// it runs once the object is re-enabled.
		if ( iDo )
		{
			iDo = false;
			merge = true;
		}
	}

	public void OnEnable()
	{		
		// With fps at 30, dTime is about 0.033 seconds between polls.
		dTime = 1.0f / fps;
		StartCoroutine("DoMerge");
	}
	
	public void Main()
	{
	}
	
	public IEnumerator DoMerge()
	{
		float ddTime = Time.time + dTime;
		float deTime;
		while(true)
		{
			if ( merge )
			{
				merge = false;
				iDo = true;
				
				//Do the merging later so the game doesn't slow down.
				yield return new WaitForEndOfFrame();
				
				meshMerger.Merge();
				iDo = false;
			}
			deTime = ddTime - Time.time;
			if ( deTime > 0 )
			{
				yield return new WaitForSeconds( deTime );
			}
			else
			{
				yield return null;
			}
			ddTime = Time.time + dTime;
		}
	}
}
