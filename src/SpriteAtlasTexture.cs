/*
 * Shows one cell of a grid atlas by setting the _MainTex offset and scale once at Start. When
 * clamp is set, the cell is inset by one texel per side.
 */
using UnityEngine;

[System.Serializable]
public class SpriteAtlasTexture : UnityEngine.MonoBehaviour
{
	public int texWidth = 1;

	public int texHeight = 1;

	public bool clamp;

	public int sprite;

	public SpriteAtlasTexture()
	{
        clamp = false;
	}

	public void Start()
	{
		SetAtlasTexture();
	}

	public void SetAtlasTexture()
	{
        Vector2 pixsize = new Vector2(0.0f, 0.0f);
		if (clamp) pixsize = new Vector2(1.0f/renderer.material.mainTexture.width,1.0f/renderer.material.mainTexture.height);

		Vector2 texelsize = new Vector2(1.0f / texWidth, 1.0f / texHeight);
        int texcolumn = sprite % texWidth;
        int texrow = sprite / texWidth;

        // Example: texWidth 4, texHeight 2 and sprite 5 give column 1, row 1, offset (0.25, 0) and
        // scale (0.25, 0.5). Rows count down from the top.
        Vector2 offset = new Vector2(texcolumn * texelsize.x + pixsize.x, 1.0f - texelsize.y - (texrow * texelsize.y) - pixsize.y);
		
		texelsize -= (pixsize*2.0f);
		
		renderer.material.SetTextureOffset("_MainTex", offset);
		renderer.material.SetTextureScale("_MainTex", texelsize);
	}

	public void Main()
	{
	}
}
