using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws Text into the MeshFilter's mesh, one quad per glyph, rebuilt at once whenever a property
/// changes. Glyph codes come from FontDictionary; glyph g is cell (g mod 256) of a 16x16 grid over
/// the font texture, counted left to right from the top row. Every glyph is a CharacterSize
/// square, LetterSpacing is added between glyphs and lines are CharacterSize apart. The lowercase
/// fields are the plain settings; the capitalised properties set them and rebuild.
/// </summary>
[Serializable]
public class SpriteTextMesh : MonoBehaviour
{
	[SerializeField] private float characterSize = 1f;
	[SerializeField] private Font font;
	public float letterSpacing;
	public TextAnchor anchor;
	public TextAlignment alignment;
	/// <summary>
	/// A box for the text when above zero: words wrap at the width, and the drawn size is taken
	/// down from CharacterSize (never up) until the lines fit the box.
	/// </summary>
	[SerializeField] private float textBoundsWidth;
	[SerializeField] private float textBoundsHeight;
	/// <summary>
	/// Set by SpriteText: objects with the same name share one mesh.
	/// </summary>
	public bool shareMesh;
	private Mesh me;

	private string txt = string.Empty;

	private static Hashtable sharedmeshes = new Hashtable();

	public string Text { get { return txt; } set { txt = value ?? string.Empty; Build(); } }
	public string text { get { return Text; } set { Text = value; } }
	public float CharacterSize { get { return characterSize; } set { characterSize = value; Build(); } }
	public float LetterSpacing { get { return letterSpacing; } set { letterSpacing = value; Build(); } }
	public TextAnchor Anchor { get { return anchor; } set { anchor = value; Build(); } }
	public TextAlignment Alignment { get { return alignment; } set { alignment = value; Build(); } }
	public float TextBoundsWidth { get { return textBoundsWidth; } set { textBoundsWidth = value; Build(); } }
	public float TextBoundsHeight { get { return textBoundsHeight; } set { textBoundsHeight = value; Build(); } }

	/// <summary>
	/// The font's material becomes the renderer's material; a null font leaves the renderer as it is.
	/// </summary>
	public Font SpriteFont
	{
		get { return font; }
		set
		{
			font = value;
			if (font && renderer) renderer.material = font.material;
			Build();
		}
	}

	public void OnDestroy()
	{
		if (!shareMesh && me) UnityEngine.Object.Destroy(me);
	}

	private void Build()
	{
		MeshFilter mef = (MeshFilter)gameObject.GetComponent(typeof(MeshFilter));
		if (!mef) mef = (MeshFilter)gameObject.AddComponent(typeof(MeshFilter));
		if (!me && shareMesh) me = sharedmeshes[gameObject.name] as Mesh;
		if (!me)
		{
			me = new Mesh();
			me.name = gameObject.name;
			if (shareMesh) sharedmeshes[gameObject.name] = me;
		}

		float size = characterSize;
		List<string> lines = Wrap(size);
		for (int i = 0; i < 100 && (textBoundsWidth > 0 || textBoundsHeight > 0) && !Fits(lines, size); i++)
		{
			size *= 0.95f;
			lines = Wrap(size);
		}

		float blockw = 0;
		foreach (string line in lines) blockw = Mathf.Max(blockw, Width(line, size));
		// Anchor and alignment follow Unity's enum order: TextAnchor UpperLeft..LowerRight in rows
		// of three, TextAlignment Left, Center, Right.
		float left = -blockw * ((int)anchor % 3) * 0.5f;
		float top = lines.Count * size * ((int)anchor / 3) * 0.5f;

		List<Vector3> vertices = new List<Vector3>();
		List<Vector2> uv = new List<Vector2>();
		List<int> triangles = new List<int>();
		for (int l = 0; l < lines.Count; l++)
		{
			float x = left + (blockw - Width(lines[l], size)) * (int)alignment * 0.5f;
			float y2 = top - l * size;
			float y1 = y2 - size;
			foreach (char c in lines[l])
			{
				if (!char.IsWhiteSpace(c))
				{
					int n = vertices.Count;
					vertices.Add(new Vector3(x, y1, 0));
					vertices.Add(new Vector3(x, y2, 0));
					vertices.Add(new Vector3(x + size, y2, 0));
					vertices.Add(new Vector3(x + size, y1, 0));
					uv.AddRange(Sprite.GetTexUV(16, 16, Glyph(c) % 256));
					triangles.AddRange(new int[] { n, n + 1, n + 2, n + 2, n + 3, n });
				}
				x += size + letterSpacing;
			}
		}

		Vector3[] normals = new Vector3[vertices.Count];
		for (int i = 0; i < normals.Length; i++) normals[i] = -Vector3.forward;
		me.triangles = new int[0];
		me.vertices = vertices.ToArray();
		me.uv = uv.ToArray();
		me.normals = normals;
		me.triangles = triangles.ToArray();
		mef.mesh = me;
	}

	/// <summary>
	/// Lines of the text at this size: split at '\n' and, with a box width, wrapped at spaces.
	/// </summary>
	private List<string> Wrap(float size)
	{
		List<string> lines = new List<string>();
		foreach (string par in txt.Replace("\r", string.Empty).Split('\n'))
		{
			string line = null;
			foreach (string word in par.Split(' '))
			{
				string next = line == null ? word : line + " " + word;
				if (line != null && textBoundsWidth > 0 && Width(next, size) > textBoundsWidth)
				{
					lines.Add(line);
					next = word;
				}
				line = next;
			}
			lines.Add(line);
		}
		return lines;
	}

	private bool Fits(List<string> lines, float size)
	{
		if (textBoundsHeight > 0 && lines.Count * size > textBoundsHeight) return false;
		if (textBoundsWidth > 0)
		{
			foreach (string line in lines)
			{
				if (Width(line, size) > textBoundsWidth) return false;
			}
		}
		return true;
	}

	private float Width(string line, float size)
	{
		return line.Length == 0 ? 0 : line.Length * size + (line.Length - 1) * letterSpacing;
	}

	/// <summary>
	/// Glyph code of a character from FontDictionary, "0020" when the table has none.
	/// </summary>
	private static int Glyph(char c)
	{
		string code = FontDictionary.I().Get(((int)c).ToString("X4")) as string;
		return Convert.ToInt32(code ?? "0020", 16);
	}
}
