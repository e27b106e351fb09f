/*
 * Merges child meshes into one skinned mesh on parentObject, with each child acting as a bone so
 * the pieces keep following their own transforms. Merge collects children not tagged nomerge whose
 * world z is above zero. A first pass sizes flat arrays, and a second pass copies vertex data and
 * rebased triangle indices. The result goes to a SkinnedMeshRenderer together with the bone list
 * and material, and the children's MeshRenderers are disabled. The constructor only stores the
 * target and the optional material; Main is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MeshMerger
{
	public GameObject parentObject;
	public Material material;
	
	public MeshMerger( GameObject obj, Material mat )
	{
		parentObject = obj;
		material = mat;
	}
	
	public void Main()
	{
		
	}
	
	
	// this code takes all of the child meshes to merge into the parent mesh
	// The children are disabled after the merge.
	
	public void Merge()
	{
		
		// The SkinnedMeshRenderer holds the merged mesh; its per-vertex bone weights let each
		// child transform move its own part of that mesh.
		SkinnedMeshRenderer thisMeshRenderer = (SkinnedMeshRenderer)parentObject.GetComponent(typeof(SkinnedMeshRenderer));
		if ( thisMeshRenderer == null )
		{
			 thisMeshRenderer = (SkinnedMeshRenderer)parentObject.AddComponent(typeof(SkinnedMeshRenderer));
		}
		else if ( thisMeshRenderer.sharedMesh != null )
	        GameObject.Destroy(thisMeshRenderer.sharedMesh);
		

		//remove this off the list to make another list
		Component[] mlist = parentObject.GetComponentsInChildren(typeof(MeshFilter));
		List<MeshFilter> meshList = new List<MeshFilter>();
		
		foreach ( Component m in mlist )
		{
			if ( m.tag != "nomerge" )
			{
				// Only children positioned at world z greater than zero are merged; all others
				// keep rendering normally because their renderers are never touched.
				if ( m.transform.position.z > 0 )
					meshList.Add((MeshFilter)m);
			}
		}

		if ( meshList.Count > 0 )
		{
			
			int vCount = 0;
			int nCount = 0;
			int tCount = 0;
			int uCount = 0;
			int u2Count = 0;
			
			// This pass only totals array lengths, so each combined array can be allocated once at
			// its exact size.
			foreach ( MeshFilter mf in meshList )
			{
				if ( mf.sharedMesh != null )
				{
					vCount += mf.sharedMesh.vertices.Length;
					nCount += mf.sharedMesh.normals.Length;
					tCount += mf.sharedMesh.triangles.Length;
					uCount += mf.sharedMesh.uv.Length;
					u2Count += mf.sharedMesh.uv2.Length;
				}
				
				//This will set the material for the merged mesh to be the same material as the first mesh in the list
				//if one was not specified.
				if ( material == null )
					material = mf.gameObject.renderer.sharedMaterial;
			}
			
			Vector3[] vertices = new Vector3[vCount];
			Vector3[] normals = new Vector3[nCount];
			Transform[] bones = new Transform[meshList.Count];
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
			
			foreach ( MeshFilter mf in meshList )
			{
				if ( mf.sharedMesh != null )
				{
					//Get the triangles from the shared mesh of the current MeshFilter
					for ( int tCounter = 0; tCounter < mf.sharedMesh.triangles.Length; tCounter++ )
					{
						// Triangle indices are offset by the number of vertices already copied.
						// For example, if the first child had 24 vertices, the second child's
						// index 0 becomes 24.
						tris[tCurIndex++] = mf.sharedMesh.triangles[tCounter] + vCurIndex;
					}
					
					bones[biCurIndex] = mf.transform;
					// An identity bind pose together with a weight of 1 on this child's bone
					// leaves vertices in the child's local space, to be placed by the child's
					// current transform.
					bindPoses[biCurIndex].SetTRS( Vector3.zero, Quaternion.identity, Vector3.one );
					
					for ( int triCount = 0; triCount < mf.sharedMesh.vertices.Length; triCount++ )
					{
						boneWeights[vCurIndex].weight0 = 1;
						boneWeights[vCurIndex].boneIndex0 = biCurIndex;
						vertices[vCurIndex++] = mf.sharedMesh.vertices[triCount];
					}
					
					for ( int nCounter = 0; nCounter < mf.sharedMesh.normals.Length; nCounter++ )
					{
						normals[nCurIndex++] = mf.sharedMesh.normals[nCounter];
					}
					
					for ( int uCounter = 0; uCounter < mf.sharedMesh.uv.Length; uCounter++ )
					{
						uvs[uCurIndex++] = mf.sharedMesh.uv[uCounter];
					}
					
					
					for ( int uCounter2 = 0; uCounter2 < mf.sharedMesh.uv2.Length; uCounter2++ )
					{
						uv2s[u2CurIndex++] = mf.sharedMesh.uv2[uCounter2];
					}
					biCurIndex++;
				}
				
				//Disable the rendering
				MeshRenderer aRenderer = (MeshRenderer)mf.gameObject.GetComponent(typeof(MeshRenderer));
				if ( aRenderer != null )
				    aRenderer.enabled = false;
			}
			
			//Build the combined Mesh
			Mesh tempMesh = new Mesh();
			tempMesh.name = parentObject.name;
			
			tempMesh.vertices = vertices;
			tempMesh.normals = normals;
			tempMesh.boneWeights = boneWeights;
			tempMesh.uv = uvs;
			tempMesh.uv2 = uv2s;
			tempMesh.triangles = tris;
			// Triangles are assigned after the vertices so every index refers to a vertex that
			// already exists in the mesh.
			tempMesh.bindposes = bindPoses;
			
			thisMeshRenderer.sharedMesh = tempMesh;
			thisMeshRenderer.bones = bones;
			thisMeshRenderer.sharedMaterial = material;
		}
	}
}
