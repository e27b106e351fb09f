/*
 * Builds a skinned mesh from every child MeshFilter on this GameObject inside a coroutine, using
 * the same bone-per-child layout as MeshMerger but without the z filter. Do starts Do(Material),
 * which raises iStop so that any DoCollect in progress abandons its work. It then waits for the
 * end of the frame, clears the flag and starts a fresh DoCollect. DoCollect checks iStop at every
 * step, gathers the meshes, builds the combined arrays and hides the child renderers. It then
 * hands the mesh, bones and material to this object's SkinnedMeshRenderer, and OnDisable sets
 * iStop so that disabling the object stops a build.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MeshMergerComponent : MonoBehaviour {
	
	public Material meshMaterial;
	/// <summary>
	/// This is the shared cancel flag: while it is true, DoCollect returns at its next check. Only
	/// Do(Material) clears it.
	/// </summary>
	public bool iStop = false;
	
	/// <summary>
	/// Only stores the material; it does not start a merge.
	/// </summary>
	public void Init( Material _material )
	{
		meshMaterial = _material;
	}
	
	public void OnDisable() 
	{
		iStop = true;
	}
	
	public void Main()
	{
	}
	
	//Do the merging on the end of the frame so that only this is the only Coroutine that
	//is being run to touch the meshes. If there are two different versions of this 
	//component running then one can replace the mesh before this one is finished causing
	//a badly constructed mesh result. OnDisable stops the construction if the object
	//is disabled.
	
	public IEnumerator Do( Material _material ) {
		meshMaterial = _material;
		iStop = true;
		yield return new WaitForEndOfFrame();
		iStop = false;
		StartCoroutine( DoCollect() );
	}
	
	public IEnumerator DoCollect() {
		
		Mesh tmpMesh = null;
		Transform[] bones = null;
		Component[] mls = gameObject.GetComponentsInChildren(typeof(MeshFilter));
		List<MeshFilter> meshList = new List<MeshFilter>();
		
		foreach ( Component aMesh in mls )
		{
			if ( iStop )
				yield break;
			
			// Null components, children tagged nomerge and filters without a mesh are dropped
			// here, so the later passes can read sharedMesh without null checks.
			if ( aMesh != null && aMesh.tag != "nomerge" && ((MeshFilter)aMesh).sharedMesh != null )
				meshList.Add((MeshFilter)aMesh);
		}
		
		if ( meshList.Count > 0 ) {
			
			int vCount = 0;
			int nCount = 0;
			int tCount = 0;
			int uCount = 0;
			int u2Count = 0;
			
			MeshFilter aMeshFilter = null;
			
			for ( int i = 0; i < meshList.Count; i++ )
			{
				if ( iStop )
					yield break;
				
				aMeshFilter = meshList[i];
				
				// Only filters with a sharedMesh were collected above.
				vCount += aMeshFilter.sharedMesh.vertices.Length;
				nCount += aMeshFilter.sharedMesh.normals.Length;
				tCount += aMeshFilter.sharedMesh.triangles.Length;
				uCount += aMeshFilter.sharedMesh.uv.Length;
				u2Count += aMeshFilter.sharedMesh.uv2.Length;
				
				
				// When no material was given, the first collected child's renderer supplies one.
				// The field keeps it, so later merges reuse it.
				if ( meshMaterial == null )
					meshMaterial = aMeshFilter.gameObject.renderer.sharedMaterial;
			}
			
			Vector3[] vertices = new Vector3[vCount];
			Vector3[] normals = new Vector3[nCount];
			bones = new Transform[meshList.Count];
			Matrix4x4[] bindPoses = new Matrix4x4[meshList.Count];
			BoneWeight[] boneWeights = new BoneWeight[vCount];
			int[] tris = new int[tCount];
			Vector2[] uvs = new Vector2[uCount];
			Vector2[] uv2s = new Vector2[u2Count];
			
			int vCurIndex = 0;
			int nCurIndex = 0;
			int tCurIndex = 0;
			int uCurIndex = 0;
			int u2CurIndex = 0;
			int biCurIndex = 0;
			
			MeshRenderer aComp = null;
			
			foreach ( MeshFilter mf in meshList ) 
			{
				if ( iStop )
					yield break;
				
				bones[biCurIndex] = mf.transform;
				bindPoses[biCurIndex].SetTRS( Vector3.zero, Quaternion.identity, Vector3.one );
					
				for ( int tCounter = 0; tCounter < mf.sharedMesh.triangles.Length; tCounter++ )
				{
					if ( iStop )
						yield break;
					// Indices are rebased by the number of vertices copied so far. For example,
					// after a 4-vertex quad, the next mesh's index 2 becomes 6.
					tris[tCurIndex++] = mf.sharedMesh.triangles[tCounter] + vCurIndex;
				}
				
				for ( int triCount = 0; triCount < mf.sharedMesh.vertices.Length; triCount++ )
				{
					if ( iStop )
						yield break;
					boneWeights[vCurIndex].weight0 = 1;
					boneWeights[vCurIndex].boneIndex0 = biCurIndex;
					vertices[vCurIndex++] = mf.sharedMesh.vertices[triCount];
				}
				
				for ( int nCounter = 0; nCounter < mf.sharedMesh.normals.Length; nCounter++ )
				{
					if ( iStop )
						yield break;
					normals[nCurIndex++] = mf.sharedMesh.normals[nCounter];
				}
				
				for ( int uCounter = 0; uCounter < mf.sharedMesh.uv.Length; uCounter++ )
				{
					if ( iStop )
						yield break;
					uvs[uCurIndex++] = mf.sharedMesh.uv[uCounter];
				}
				
				for ( int uCounter2 = 0; uCounter2 < mf.sharedMesh.uv2.Length; uCounter2++ )
				{
					if ( iStop )
						yield break;
					uv2s[u2CurIndex++] = mf.sharedMesh.uv2[uCounter2];
				}
				biCurIndex++;
				
				//Disable the rendering
				aComp = (MeshRenderer)mf.gameObject.GetComponent(typeof(MeshRenderer));
				if ( aComp != null )
				    aComp.enabled = false;
			}
			
			tmpMesh = new Mesh();
			tmpMesh.name = gameObject.name;
			
			tmpMesh.vertices = vertices;
			tmpMesh.normals = normals;
			tmpMesh.boneWeights = boneWeights;
			tmpMesh.uv = uvs;
			tmpMesh.uv2 = uv2s;
			tmpMesh.triangles = tris;
			tmpMesh.bindposes = bindPoses;
		}
		
		// The renderer is found or added even when no mesh was built, and any previous mesh on it
		// is destroyed before the final iStop check.
		SkinnedMeshRenderer skinMeshRender = (SkinnedMeshRenderer)gameObject.GetComponent(typeof(SkinnedMeshRenderer));
		if ( skinMeshRender == null )
		{
			skinMeshRender = (SkinnedMeshRenderer)gameObject.AddComponent(typeof(SkinnedMeshRenderer));
		}
		else if ( skinMeshRender.sharedMesh != null )
	        GameObject.Destroy(skinMeshRender.sharedMesh);
		
		if ( iStop )
		{
			yield break;
		}
		
		// tmpMesh stays null when no child qualified, and in that case nothing is assigned to the
		// renderer.
		if ( tmpMesh != null )
		{
			skinMeshRender.sharedMesh = tmpMesh;
			skinMeshRender.bones = bones;
			skinMeshRender.sharedMaterial = meshMaterial;
		}
		yield return null;
	}
	
	/// <summary>
	/// Passes the stored meshMaterial, which may be null, in which case DoCollect takes one from
	/// the children.
	/// </summary>
	public void Do()
	{
		StartCoroutine( Do( meshMaterial ) );
	}
}
