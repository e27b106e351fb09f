/*
 * Every frame, shifts each vertex of the object's shared mesh by a sine wave whose phase depends
 * on the vertex's rest position, then recomputes the normals.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable()]
public class SinusCurveModifier : MonoBehaviour
{
    public float scale;
    public float speed;
    
    public SinusCurveModifier ()
    {
        scale = 0.3f;
        speed = 1.0f;
    }

    //------------------------------------------------
    private Vector3[] baseHeight;

    //------------------------------------------------
	// Update is called once per frame
	public void Update ()
    {
		Mesh mesh = null;
        
		MeshFilter meshf = (MeshFilter)GetComponent (typeof(MeshFilter));
		
		if (meshf) mesh = meshf.sharedMesh;
		else 
        {
			SkinnedMeshRenderer skinRen = (SkinnedMeshRenderer)GetComponent (typeof(SkinnedMeshRenderer));
			mesh = skinRen.sharedMesh;
		}
			
		if (mesh) 
        {
			// Rest positions are captured once, on the first frame with a mesh, and each later
			// frame works from them, so the offsets never build up.
			if (Boo.Lang.Runtime.RuntimeServices.op_Equality(baseHeight, null))
				baseHeight = mesh.vertices;
				
			// sinus motion on all axes for every mesh vertex
			var vertices = new Vector3[baseHeight.Length];
			
			for (int i = 0; i < vertices.Length; i++) 
            {
				var vertex = baseHeight[i];
				// The same value is added to x, y and z, so each vertex moves along the (1,1,1)
				// diagonal by up to scale units.
				float sinWave = Mathf.Sin(Time.time * speed + baseHeight[i].x + baseHeight[i].y + baseHeight[i].z) * scale;
				vertex.y += sinWave;
				vertex.x += sinWave;
				vertex.z += sinWave;
				vertices[i] = vertex;
			}
				
			mesh.vertices = vertices;
			mesh.RecalculateNormals();
		}
	}
	
    // Required by UnityScript converter
    public void Main ()
    {
    }
}
