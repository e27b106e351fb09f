/*
 * Combines the meshes of every child MeshFilter under parentObject into one static mesh on
 * parentObject's own MeshFilter and MeshRenderer, then hides the child renderers. Merge does all
 * the work; the constructor only stores the target and an optional material, and Main is empty.
 */
using System;
using UnityEngine;

[Serializable]
public class MeshCombiner
{
	
	public GameObject parentObject;
	public Material material;
	
	public MeshCombiner( GameObject obj, Material mat )
	{
		parentObject = obj;
		material = mat;
	}
	
	public void Main()
	{
		
	}
	
	public void Merge() 
	{
	    // Create parent mesh and renderer
		MeshRenderer parentRenderer = (MeshRenderer)parentObject.GetComponent(typeof(MeshRenderer));
	    if ( !parentRenderer ) {
	        parentRenderer = (MeshRenderer)parentObject.AddComponent(typeof(MeshRenderer));
	    }
		
		MeshFilter thisMeshFilter = (MeshFilter)parentObject.GetComponent(typeof(MeshFilter));
		if ( !thisMeshFilter )
		{
			 thisMeshFilter = (MeshFilter)parentObject.AddComponent(typeof(MeshFilter));
		}
		
		// The previous combined mesh is destroyed before a new one is built, so repeated merges do
		// not pile up meshes.
		if ( thisMeshFilter.sharedMesh != null ) {
	        GameObject.Destroy(thisMeshFilter.sharedMesh);
	    }
		
		// Scale the object to match its parent's transform
		Matrix4x4 worldToLocal = parentObject.transform.worldToLocalMatrix;
			
		// Get all of the MeshFilter components in the children
		Component[] meshFilters = parentObject.GetComponentsInChildren(typeof(MeshFilter));
		CombineInstance[] combine = new CombineInstance[meshFilters.Length];
		int count = 0;
		for (int i = 0; i < meshFilters.Length; i++) {
			MeshFilter aMeshFilter = (MeshFilter)meshFilters[i];
			// Skipping the parent's own filter keeps the earlier combined result from being merged
			// back into itself; children tagged nomerge stay separate.
			if ( aMeshFilter != thisMeshFilter && aMeshFilter.tag != "nomerge" )
			{
				combine[count].mesh = aMeshFilter.sharedMesh;
            	// Mapping child local space through world space into parent local space keeps each
            	// piece where it was, because the result is drawn with the parent's transform.
            	combine[count].transform = worldToLocal * aMeshFilter.transform.localToWorldMatrix;
				count++;
				
				//Disable the rendering
				MeshRenderer aRenderer = (MeshRenderer)aMeshFilter.gameObject.GetComponent(typeof(MeshRenderer));
				if ( material == null && aRenderer != null )
					material = aRenderer.material;
				
				if ( aRenderer != null )
				    aRenderer.enabled = false;
			}
		}
		
		// Trims the slots left empty by skipped filters; e.g. 5 filters found with 2 skipped
		// leaves 3 entries.
		Array.Resize(ref combine, count);
		Mesh tempMesh = new Mesh();
		tempMesh.name = parentObject.name;
		tempMesh.CombineMeshes(combine);
        
		thisMeshFilter.sharedMesh = tempMesh;
		parentRenderer.material = material;
		parentRenderer.enabled = true;
	}
	
}
