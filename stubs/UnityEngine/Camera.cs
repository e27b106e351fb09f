// Stand-in for UnityEngine.Camera: holds the view settings and converts between screen, viewport and
// world points from its transform and projection matrix; nothing is rendered.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		Rect viewport = new Rect(0f, 0f, 1f, 1f);
		float setAspect;
		bool customProjection;
		Matrix4x4 projection;

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in Engine.All<Camera>())
					if (c && c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera"))
						return c;
				return null;
			}
		}

		// Normalized viewport rectangle on the screen.
		public Rect rect
		{
			get { return viewport; }
			set { viewport = value; }
		}

		public Rect pixelRect
		{
			get { return new Rect(viewport.x * Screen.width, viewport.y * Screen.height, viewport.width * Screen.width, viewport.height * Screen.height); }
		}

		public float aspect
		{
			get
			{
				if (setAspect > 0f)
					return setAspect;
				Rect r = pixelRect;
				return r.height > 0f ? r.width / r.height : 1f;
			}
			set { setAspect = value; }
		}

		// Computed from the settings (OpenGL convention) until a matrix is set; a set matrix stays until ResetProjectionMatrix.
		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (customProjection)
					return projection;
				float a = aspect;
				if (orthographic)
					return Matrix4x4.Ortho(-orthographicSize * a, orthographicSize * a, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
				return Matrix4x4.Perspective(fieldOfView, a, nearClipPlane, farClipPlane);
			}
			set
			{
				projection = value;
				customProjection = true;
			}
		}

		public void ResetProjectionMatrix()
		{
			customProjection = false;
		}

		// World to view space: right-handed, the camera looks down -Z (the transform's +Z is forward); scale is ignored.
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Matrix4x4 l = transform.localToWorldMatrix, m = new Matrix4x4();
				Vector3 pos = new Vector3(l[0, 3], l[1, 3], l[2, 3]);
				for (int r = 0; r < 3; r++)
				{
					Vector3 axis = new Vector3(l[0, r], l[1, r], l[2, r]).normalized;
					if (r == 2)
						axis = -axis;
					m[r, 0] = axis.x;
					m[r, 1] = axis.y;
					m[r, 2] = axis.z;
					m[r, 3] = -Vector3.Dot(axis, pos);
				}
				m[3, 3] = 1f;
				return m;
			}
		}

		// Screen point (pixels, origin bottom-left) to the world point p.z units in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Rect r = pixelRect;
			Matrix4x4 view = worldToCameraMatrix, proj = projectionMatrix;
			Vector3 ndc = new Vector3((p.x - r.x) * 2f / r.width - 1f, (p.y - r.y) * 2f / r.height - 1f, 0.95f);
			Vector3 onPlane = (proj * view).inverse.MultiplyPoint(ndc);
			Vector3 eye = transform.position;
			Vector3 fwd = new Vector3(-view[2, 0], -view[2, 1], -view[2, 2]);
			Vector3 dir = onPlane - eye;
			float d = Vector3.Dot(dir, fwd);
			if (Math.Abs(d) < 1e-6f)
				return eye;
			bool perspective = proj[3, 0] != 0f || proj[3, 1] != 0f || proj[3, 2] != 0f || proj[3, 3] != 1f;
			return perspective ? eye + dir * (p.z / d) : onPlane - fwd * (d - p.z);
		}

		// z of the result is the distance in front of the camera, in world units.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = worldToCameraMatrix.MultiplyPoint3x4(p);
			Vector3 ndc = projectionMatrix.MultiplyPoint(v);
			Rect r = pixelRect;
			return new Vector3(r.x + (ndc.x + 1f) * 0.5f * r.width, r.y + (ndc.y + 1f) * 0.5f * r.height, -v.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 a = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
			Vector3 b = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane + 1f));
			return new Ray(a, (b - a).normalized);
		}

		public Vector3 ScreenToViewportPoint(Vector3 p)
		{
			Rect r = pixelRect;
			return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Rect r = pixelRect;
			return ScreenToWorldPoint(new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z));
		}
	}
}
