/// <summary>
/// Builds and holds the quad mesh a sprite renders with. Each CreateMesh overload first makes sure
/// a MeshFilter exists. When shareMesh is set, it then reuses a mesh cached under the object's name
/// in a static table shared by every SpriteMesh. Otherwise it builds a new four-vertex,
/// two-triangle quad facing -z and destroys the mesh it replaces. MeshUV and MeshUV2 rewrite UV
/// channels of the current mesh.
/// </summary>
[System.Serializable]
public class SpriteMesh : UnityEngine.MonoBehaviour
{
	public UnityEngine.Mesh me;

	public bool shareMesh;

	public SpriteMesh()
	{
		shareMesh = false;
	}

	/// <summary>
	/// Keyed by game object name. Nothing in this class removes entries, so shared meshes outlive
	/// the sprites that made them.
	/// </summary>
	private static System.Collections.Hashtable sharedmeshes = new System.Collections.Hashtable();

	/// <summary>
	/// Sprite.Free also calls this directly.
	/// </summary>
	public void OnDisable()
	{
		if (!shareMesh && me) UnityEngine.Object.Destroy(me);
	}

	public void CreateMesh(UnityEngine.Vector2[] texuv)
	{
		UnityEngine.MeshFilter mef = (UnityEngine.MeshFilter)gameObject.GetComponent(typeof(UnityEngine.MeshFilter));
		if (!mef) mef = (UnityEngine.MeshFilter)gameObject.AddComponent(typeof(UnityEngine.MeshFilter));
		// On a cache hit the given UVs are ignored. Any later UV change shows on every sprite
		// sharing the mesh.
		if (shareMesh && sharedmeshes.Contains(gameObject.name))
		{
			me = (sharedmeshes[gameObject.name] as UnityEngine.Mesh);
		}
		else
		{
			UnityEngine.Mesh mem = new UnityEngine.Mesh();
			mem.name = gameObject.name;
			if (shareMesh && !sharedmeshes.Contains(mem.name)) sharedmeshes.Add(mem.name,mem);
			// Vertex i takes texuv[i], which is why the UV arrays use this same corner order.
			UnityEngine.Vector3[] vertices = {new UnityEngine.Vector3(0.5f*-1, 0.5f*-1, 0),//0
												new UnityEngine.Vector3(0.5f*-1, 0.5f, 0),//1
												new UnityEngine.Vector3(0.5f, 0.5f, 0),//2
												new UnityEngine.Vector3(0.5f, 0.5f*-1, 0)};//3
			mem.vertices = vertices;
			
			// Wound clockwise as seen from -z, which Unity treats as the front face. This matches
			// the -z normals.
			int[] triangles = {    0, 1, 2,
									2, 3, 0};
			mem.triangles = triangles;
			
			mem.uv = texuv;
			
			UnityEngine.Vector3 zeroNrm = -UnityEngine.Vector3.forward;
			UnityEngine.Vector3[] normals = {zeroNrm, zeroNrm, zeroNrm, zeroNrm};
			mem.normals = normals;
			
			mem.Optimize();
			
			// The old mesh is destroyed only after its replacement is assigned.
			UnityEngine.Mesh lastme = null;
			if (me!=null) lastme = me;
			me = mem;
			if (lastme) UnityEngine.Object.Destroy(lastme);
		}
		mef.mesh = me;
	}

	public void CreateMesh(UnityEngine.Vector2[] texuv, float centrx, float centry)
	{
		UnityEngine.MeshFilter mef = (UnityEngine.MeshFilter)gameObject.GetComponent(typeof(UnityEngine.MeshFilter));
		if (!mef) mef = (UnityEngine.MeshFilter)gameObject.AddComponent(typeof(UnityEngine.MeshFilter));
		if (shareMesh && sharedmeshes.Contains(gameObject.name))
		{
			me = (sharedmeshes[gameObject.name] as UnityEngine.Mesh);
		}
		else
		{
			UnityEngine.Mesh mem = new UnityEngine.Mesh();
			mem.name = gameObject.name;
			if (shareMesh && !sharedmeshes.Contains(mem.name)) sharedmeshes.Add(mem.name,mem);
			// Spans x from -centrx to 1-centrx and y from centry-1 to centry. (0,0) puts the
			// origin at the top-left corner, and (0.5,0.5) puts it at the centre.
			UnityEngine.Vector3[] vertices = {new UnityEngine.Vector3(centrx*-1, -1+centry, 0),//0
												new UnityEngine.Vector3(centrx*-1, centry, 0),//1
												new UnityEngine.Vector3(1-centrx, centry, 0),//2 
												new UnityEngine.Vector3(1-centrx, -1+centry, 0)};//3
			mem.vertices = vertices;
			
			int[] triangles = {    0, 1, 2,
									2, 3, 0};
			mem.triangles = triangles;
			
			mem.uv = texuv;
			
			UnityEngine.Vector3 zeroNrm = -UnityEngine.Vector3.forward;
			UnityEngine.Vector3[] normals = {zeroNrm, zeroNrm, zeroNrm, zeroNrm};
			mem.normals = normals;
			
			mem.Optimize();
			
			UnityEngine.Mesh lastme = null;
			if (me!=null) lastme = me;
			me = mem;
			if (lastme) UnityEngine.Object.Destroy(lastme);
		}
		mef.mesh = me;
	}

	public void CreateMesh(UnityEngine.Vector2[] texuv, UnityEngine.Vector2[] texuv2)
	{
		UnityEngine.MeshFilter mef = (UnityEngine.MeshFilter)gameObject.GetComponent(typeof(UnityEngine.MeshFilter));
		if (!mef) mef = (UnityEngine.MeshFilter)gameObject.AddComponent(typeof(UnityEngine.MeshFilter));
		if (shareMesh && sharedmeshes.Contains(gameObject.name))
		{
			me = (sharedmeshes[gameObject.name] as UnityEngine.Mesh);
		}
		else
		{
			UnityEngine.Mesh mem = new UnityEngine.Mesh();
			mem.name = gameObject.name;
			if (shareMesh && !sharedmeshes.Contains(mem.name)) sharedmeshes.Add(mem.name,mem);
			UnityEngine.Vector3[] vertices = {new UnityEngine.Vector3(0.5f*-1, 0.5f*-1, 0),//0
												new UnityEngine.Vector3(0.5f*-1, 0.5f, 0),//1
												new UnityEngine.Vector3(0.5f, 0.5f, 0),//2
												new UnityEngine.Vector3(0.5f, 0.5f*-1, 0)};//3
			mem.vertices = vertices;
			
			int[] triangles = {    0, 1, 2,
									2, 3, 0};
			mem.triangles = triangles;
			
			mem.uv = texuv;
			mem.uv2 = texuv2;
			
			UnityEngine.Vector3 zeroNrm = -UnityEngine.Vector3.forward;
			UnityEngine.Vector3[] normals = {zeroNrm, zeroNrm, zeroNrm, zeroNrm};
			mem.normals = normals;
			
			mem.Optimize();
			
			UnityEngine.Mesh lastme = null;
			if (me!=null) lastme = me;
			me = mem;
			if (lastme) UnityEngine.Object.Destroy(lastme);
		}
		mef.mesh = me;
	}

	public void MeshUV(UnityEngine.Vector2[] texuv)
	{
		// Builds the mesh on first use so there is one to write to.
		if (!me) CreateMesh(texuv);
		me.uv = texuv;
	}

	public void MeshUV2(UnityEngine.Vector2[] texuv2)
	{
		// Requires a mesh already built by CreateMesh.
		me.uv2 = texuv2;
		me.Optimize();
	}

	public void Main()
	{
	}
}
