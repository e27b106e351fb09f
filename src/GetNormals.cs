/*
 * Copies the normals of this object's MeshFilter mesh into the public norms array at start and
 * again every frame, so norms follows changes to the mesh.
 */
using System;
using UnityEngine;

[SerializableAttribute]
public class GetNormals : MonoBehaviour
{
	public Vector3[] norms;

	public void Start()
	{
		MeshFilter mf = (MeshFilter) base.gameObject.GetComponent(typeof(MeshFilter));
		Vector3[] vertices2 = mf.mesh.normals;
		norms = vertices2;
	}

	public void Update()
	{
		MeshFilter mf = (MeshFilter) base.gameObject.GetComponent(typeof(MeshFilter));
		Vector3[] vertices2 = mf.mesh.normals;
		norms = vertices2;
	}

	public void Main()
	{
	}
}
