// Stand-in for UnityEngine.Mesh, MeshFilter, CombineInstance, BoneWeight and PrimitiveType: mesh data
// in memory (arrays are copied in and out like Unity's), bounds kept from the vertices; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3, Plane = 4 }

	public struct BoneWeight
	{
		public float weight0;
		public int boneIndex0;
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public sealed class Mesh : Object
	{
		// The stored arrays are never changed in place, so copies of a mesh may share them.
		internal Vector3[] verts = new Vector3[0], norms = new Vector3[0];
		internal Vector2[] uv1 = new Vector2[0], uv2s = new Vector2[0];
		internal int[] tris = new int[0];
		private BoneWeight[] weights = new BoneWeight[0];
		private Matrix4x4[] poses = new Matrix4x4[0];

		public Bounds bounds { get; set; }
		public Vector3[] vertices { get { return Copy(verts); } set { verts = Copy(value); RecalculateBounds(); } }
		public Vector3[] normals { get { return Copy(norms); } set { norms = Copy(value); } }
		public Vector2[] uv { get { return Copy(uv1); } set { uv1 = Copy(value); } }
		public Vector2[] uv2 { get { return Copy(uv2s); } set { uv2s = Copy(value); } }
		public BoneWeight[] boneWeights { get { return Copy(weights); } set { weights = Copy(value); } }
		public Matrix4x4[] bindposes { get { return Copy(poses); } set { poses = Copy(value); } }

		public int[] triangles
		{
			get { return Copy(tris); }
			// Unlike Unity, which recalculates the bounds when triangles are assigned, this setter
			// leaves bounds unchanged, and the vertices setter above recalculates them instead.
			set
			{
				int[] t = Copy(value);
				bool ok = t.Length % 3 == 0;
				foreach (int i in t) ok &= i >= 0 && i < verts.Length;
				if (ok) tris = t;
				else Debug.LogError("Failed setting triangles: out of bounds or not a multiple of 3.");
			}
		}

		private static T[] Copy<T>(T[] a)
		{
			return a == null ? new T[0] : (T[])a.Clone();
		}

		internal Mesh CopyMesh()
		{
			Mesh m = new Mesh();
			m.verts = verts;
			m.norms = norms;
			m.uv1 = uv1;
			m.uv2s = uv2s;
			m.tris = tris;
			m.weights = weights;
			m.poses = poses;
			m.bounds = bounds;
			return m;
		}

		public void Clear()
		{
			verts = new Vector3[0];
			norms = new Vector3[0];
			uv1 = new Vector2[0];
			uv2s = new Vector2[0];
			tris = new int[0];
			weights = new BoneWeight[0];
			poses = new Matrix4x4[0];
			bounds = new Bounds();
		}

		/// <summary>
		/// This stub's Optimize does nothing, whereas Unity's Optimize reorders the mesh's vertex
		/// and index data for rendering.
		/// </summary>
		public void Optimize()
		{
		}

		public void RecalculateBounds()
		{
			if (verts.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Vector3 lo = verts[0], hi = verts[0];
			foreach (Vector3 v in verts)
			{
				lo = Vector3.Min(lo, v);
				hi = Vector3.Max(hi, v);
			}
			bounds = new Bounds((lo + hi) * 0.5f, hi - lo);
		}

		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[verts.Length];
			for (int i = 0; i + 2 < tris.Length; i += 3)
			{
				int a = tris[i], b = tris[i + 1], c = tris[i + 2];
				Vector3 f = Vector3.Cross(verts[b] - verts[a], verts[c] - verts[a]).normalized;
				n[a] = n[a] + f;
				n[b] = n[b] + f;
				n[c] = n[c] + f;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			norms = n;
		}

		// Appends every instance's mesh moved by its matrix into this mesh (one sub-mesh).
		public void CombineMeshes(CombineInstance[] combine)
		{
			List<Vector3> v = new List<Vector3>(), n = new List<Vector3>();
			List<Vector2> u = new List<Vector2>(), u2 = new List<Vector2>();
			List<int> t = new List<int>();
			bool hasN = false, hasU = false, hasU2 = false;
			foreach (CombineInstance ci in combine)
			{
				Mesh m = ci.mesh;
				if (m == null) continue;
				int start = v.Count;
				hasN |= m.norms.Length > 0;
				hasU |= m.uv1.Length > 0;
				hasU2 |= m.uv2s.Length > 0;
				for (int i = 0; i < m.verts.Length; i++)
				{
					v.Add(ci.transform.MultiplyPoint3x4(m.verts[i]));
					n.Add(i < m.norms.Length ? ci.transform.MultiplyVector(m.norms[i]).normalized : Vector3.zero);
					u.Add(i < m.uv1.Length ? m.uv1[i] : Vector2.zero);
					u2.Add(i < m.uv2s.Length ? m.uv2s[i] : Vector2.zero);
				}
				foreach (int i in m.tris) t.Add(i + start);
			}
			Clear();
			verts = v.ToArray();
			norms = hasN ? n.ToArray() : new Vector3[0];
			uv1 = hasU ? u.ToArray() : new Vector2[0];
			uv2s = hasU2 ? u2.ToArray() : new Vector2[0];
			tris = t.ToArray();
			RecalculateBounds();
		}
	}

	public class MeshFilter : Component
	{
		private Mesh shared;
		private bool ownsMesh;

		public Mesh sharedMesh
		{
			get { return shared; }
			set { shared = value; ownsMesh = false; }
		}

		// Like Unity: the first read gives this filter its own copy of a shared mesh.
		public Mesh mesh
		{
			get
			{
				if (shared == null)
					shared = new Mesh();
				else if (!ownsMesh)
				{
					string n = shared.name;
					shared = shared.CopyMesh();
					shared.name = n + " Instance";
				}
				ownsMesh = true;
				return shared;
			}
			set { sharedMesh = value; }
		}

		protected internal override void EngineCloned(Object original)
		{
			ownsMesh = false;
		}
	}
}
