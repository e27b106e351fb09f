// Stand-in for UnityEngine.LineRenderer, TextMesh, GUIText, Light, Terrain and the TextAnchor,
// TextAlignment and WrapMode enums: they only hold what the scripts set; nothing is drawn.
using System;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public enum TextAlignment { Left, Center, Right }

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class LineRenderer : Renderer
	{
		private Vector3[] points = new Vector3[2];
		internal float startWidth = 1f, endWidth = 1f;

		public bool useWorldSpace { get; set; } = true;

		/// <summary>
		/// An index outside the points is ignored silently here; Unity logs an error.
		/// </summary>
		public void SetPosition(int index, Vector3 position)
		{
			if (index >= 0 && index < points.Length) points[index] = position;
		}

		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}

		protected internal override void EngineCloned(Object original)
		{
			base.EngineCloned(original);
			points = (Vector3[])points.Clone();
		}
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public float characterSize { get; set; } = 1f;
		public TextAnchor anchor { get; set; }
	}

	public class GUIText : Behaviour
	{
		public string text { get; set; } = "";
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
		public Color color { get; set; } = Color.white;
	}

	public class Terrain : Behaviour
	{
		internal Terrain left, top, right, bottom;

		public void SetNeighbors(Terrain left, Terrain top, Terrain right, Terrain bottom)
		{
			this.left = left;
			this.top = top;
			this.right = right;
			this.bottom = bottom;
		}
	}
}
