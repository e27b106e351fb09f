// Stand-in for UnityEngine.Physics, Collider, MeshCollider, BoxCollider and RaycastHit: ray casts only.
// Every collider is a box in its object's local space (the mesh bounds, or center/size); there is no simulation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		// The box in local space; false when there is none (a MeshCollider without a mesh).
		internal virtual bool LocalBox(out Vector3 min, out Vector3 max)
		{
			min = max = Vector3.zero;
			return false;
		}

		// World-space box around the collider.
		public Bounds bounds
		{
			get
			{
				Vector3 lo, hi;
				if (!LocalBox(out lo, out hi))
					return new Bounds(transform.position, Vector3.zero);
				Matrix4x4 m = transform.localToWorldMatrix;
				Vector3 min = Vector3.zero, max = Vector3.zero;
				for (int i = 0; i < 8; i++)
				{
					Vector3 c = m.MultiplyPoint3x4(new Vector3((i & 1) == 0 ? lo.x : hi.x, (i & 2) == 0 ? lo.y : hi.y, (i & 4) == 0 ? lo.z : hi.z));
					for (int k = 0; k < 3; k++)
					{
						if (i == 0 || c[k] < min[k])
							min[k] = c[k];
						if (i == 0 || c[k] > max[k])
							max[k] = c[k];
					}
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}
	}

	public class MeshCollider : Collider
	{
		Mesh mesh;
		bool meshSet;

		// Takes the object's MeshFilter mesh when added; while it has none (and none was assigned), looks again when needed.
		internal override void EngineAttached()
		{
			MeshFilter f = GetComponent(typeof(MeshFilter)) as MeshFilter;
			if (f)
				mesh = f.sharedMesh;
		}

		public Mesh sharedMesh
		{
			get
			{
				if (!meshSet && !mesh)
					EngineAttached();
				return mesh;
			}
			set
			{
				mesh = value;
				meshSet = true;
			}
		}

		internal override bool LocalBox(out Vector3 min, out Vector3 max)
		{
			Mesh m = sharedMesh;
			min = max = Vector3.zero;
			if (!m)
				return false;
			Bounds b = m.bounds;
			min = b.min;
			max = b.max;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		Vector3 c, s;
		bool sized;

		internal override void EngineAttached()
		{
			Init();
		}

		// Defaults to the bounds of the object's MeshFilter mesh when added, else a unit box.
		void Init()
		{
			if (sized)
				return;
			sized = true;
			s = Vector3.one;
			MeshFilter f = GetComponent(typeof(MeshFilter)) as MeshFilter;
			if (f && f.sharedMesh)
			{
				Bounds b = f.sharedMesh.bounds;
				c = b.center;
				s = b.size;
			}
		}

		public Vector3 size
		{
			get { Init(); return s; }
			set { Init(); s = value; }
		}

		public Vector3 center
		{
			get { Init(); return c; }
			set { Init(); c = value; }
		}

		internal override bool LocalBox(out Vector3 min, out Vector3 max)
		{
			Init();
			min = c - s * 0.5f;
			max = c + s * 0.5f;
			return true;
		}
	}

	public struct RaycastHit
	{
		internal Collider hitCollider;
		internal Vector3 hitPoint, hitNormal, localPoint;
		internal float hitDistance;
		internal Vector2 uv;

		public Collider collider { get { return hitCollider; } }
		public Transform transform { get { return hitCollider ? hitCollider.transform : null; } }
		public Vector3 point { get { return hitPoint; } }
		public Vector3 normal { get { return hitNormal; } }
		public float distance { get { return hitDistance; } }
		// UV of the hit on a MeshCollider's mesh; zero for other colliders.
		public Vector2 textureCoord { get { return uv; } }
	}

	public static class Physics
	{
		// The nearest hit.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity)
		{
			hitInfo = new RaycastHit();
			bool any = false;
			foreach (RaycastHit h in Hits(ray, distance))
				if (!any || h.hitDistance < hitInfo.hitDistance)
				{
					hitInfo = h;
					any = true;
				}
			if (any)
				hitInfo.uv = TexCoord(hitInfo);
			return any;
		}

		// Every hit, in no particular order.
		public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity)
		{
			List<RaycastHit> hits = Hits(ray, distance);
			for (int i = 0; i < hits.Count; i++)
			{
				RaycastHit h = hits[i];
				h.uv = TexCoord(h);
				hits[i] = h;
			}
			return hits.ToArray();
		}

		// Hits (without texture coordinates) on enabled colliders of active objects.
		internal static List<RaycastHit> Hits(Ray ray, float maxDistance)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 dir = ray.direction.normalized;
			foreach (Collider c in Engine.All<Collider>())
			{
				Vector3 lo, hi;
				if (!c || !c.enabled || !c.gameObject.activeInHierarchy || !c.LocalBox(out lo, out hi))
					continue;
				// Slab test in local space; t stays the world distance because the map is affine. A box
				// that is flat in one axis is a plane within the other two extents (missed edge-on).
				Matrix4x4 w = c.transform.worldToLocalMatrix;
				Vector3 o = w.MultiplyPoint3x4(ray.origin), d = w.MultiplyVector(dir);
				float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
				int axis = -1;
				bool miss = false;
				for (int k = 0; k < 3 && !miss; k++)
				{
					if (Math.Abs(d[k]) < 1e-9f)
					{
						miss = hi[k] <= lo[k] || o[k] < lo[k] - 1e-6f || o[k] > hi[k] + 1e-6f;
						continue;
					}
					float t1 = (lo[k] - o[k]) / d[k], t2 = (hi[k] - o[k]) / d[k];
					if (t1 > t2)
					{
						float t = t1;
						t1 = t2;
						t2 = t;
					}
					if (t1 > enter)
					{
						enter = t1;
						axis = k;
					}
					exit = Math.Min(exit, t2);
				}
				// A ray that starts inside the box does not hit it.
				if (miss || axis < 0 || enter > exit + 1e-5f || enter < 0f || enter > maxDistance)
					continue;
				float sign = d[axis] > 0f ? -1f : 1f;
				RaycastHit h = new RaycastHit();
				h.hitCollider = c;
				h.hitDistance = enter;
				h.hitPoint = ray.origin + dir * enter;
				h.localPoint = o + d * enter;
				h.hitNormal = new Vector3(w[axis, 0] * sign, w[axis, 1] * sign, w[axis, 2] * sign).normalized;
				hits.Add(h);
			}
			return hits;
		}

		// The triangle of the MeshCollider's mesh that holds the hit point (projected onto its plane; the
		// nearest such plane wins), its uvs interpolated barycentrically; zero when there is none.
		static Vector2 TexCoord(RaycastHit h)
		{
			MeshCollider mc = h.hitCollider as MeshCollider;
			Mesh m = mc ? mc.sharedMesh : null;
			if (!m)
				return Vector2.zero;
			Vector3[] v = m.vertices;
			Vector2[] uv = m.uv;
			int[] tri = m.triangles;
			if (v == null || uv == null || tri == null || uv.Length < v.Length)
				return Vector2.zero;
			Vector2 best = Vector2.zero;
			float bestDist = float.PositiveInfinity;
			for (int i = 0; i + 2 < tri.Length; i += 3)
			{
				Vector3 a = v[tri[i]], e0 = v[tri[i + 1]] - a, e1 = v[tri[i + 2]] - a, e2 = h.localPoint - a;
				float d00 = Vector3.Dot(e0, e0), d01 = Vector3.Dot(e0, e1), d11 = Vector3.Dot(e1, e1);
				float d20 = Vector3.Dot(e2, e0), d21 = Vector3.Dot(e2, e1), den = d00 * d11 - d01 * d01;
				if (den <= 0f)
					continue;
				float s = (d11 * d20 - d01 * d21) / den, t = (d00 * d21 - d01 * d20) / den;
				if (s < -1e-4f || t < -1e-4f || s + t > 1f + 1e-4f)
					continue;
				Vector3 off = e2 - e0 * s - e1 * t;
				float dist = Vector3.Dot(off, off);
				if (dist < bestDist)
				{
					bestDist = dist;
					best = uv[tri[i]] * (1f - s - t) + uv[tri[i + 1]] * s + uv[tri[i + 2]] * t;
				}
			}
			return best;
		}
	}
}
