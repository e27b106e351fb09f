// Stand-in for UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer, Material, Shader and Font:
// they hold material state (colours, textures, offsets) for the scripts; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material shared;
		private bool ownsMaterial;

		public bool enabled { get; set; } = true;
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
		/// <summary>
		/// Unity sets isVisible only when some camera sees the renderer; here any enabled renderer
		/// on an active object counts as visible.
		/// </summary>
		public bool isVisible { get { return enabled && go != null && go.activeInHierarchy; } }

		public Material sharedMaterial
		{
			get { return shared; }
			set { shared = value; ownsMaterial = false; }
		}

		// Like Unity: the first read gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (shared == null)
					shared = new Material(Shader.Find("Diffuse"));
				else if (!ownsMaterial)
				{
					shared = new Material(shared);
					shared.name += " (Instance)";
				}
				ownsMaterial = true;
				return shared;
			}
			set { sharedMaterial = value; }
		}

		protected internal override void EngineCloned(Object original)
		{
			ownsMaterial = false;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; }
	}

	public class Material : Object
	{
		private Dictionary<string, Color> colors = new Dictionary<string, Color>();
		private Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		private Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		private Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

		public Shader shader { get; set; }

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			CopyFrom(source);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public Texture mainTexture
		{
			get { Texture t; textures.TryGetValue("_MainTex", out t); return t; }
			set { textures["_MainTex"] = value; }
		}

		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }

		public Color GetColor(string propertyName)
		{
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : Color.white;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }

		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 v;
			return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
		}

		public Vector2 GetTextureScale(string propertyName)
		{
			Vector2 v;
			return scales.TryGetValue(propertyName, out v) ? v : Vector2.one;
		}

		private void CopyFrom(Material source)
		{
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
			offsets = new Dictionary<string, Vector2>(source.offsets);
			scales = new Dictionary<string, Vector2>(source.scales);
		}

		protected internal override void EngineCloned(Object original)
		{
			CopyFrom((Material)original);
		}
	}

	public sealed class Shader : Object
	{
		private static readonly Dictionary<string, Shader> byName = new Dictionary<string, Shader>();

		private Shader()
		{
		}

		// Every name is known here; the same instance comes back for the same name.
		public static Shader Find(string name)
		{
			if (name == null) return null;
			Shader s;
			if (!byName.TryGetValue(name, out s))
			{
				s = new Shader();
				s.name = name;
				byName[name] = s;
			}
			return s;
		}
	}

	public sealed class Font : Object
	{
		public Material material { get; set; }

		public Font()
		{
			material = SceneLoader.BlankMaterial();
			material.name = "Font Material";
		}
	}
}
