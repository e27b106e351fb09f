/*
 * Selects an atlas cell the same way as SpriteAtlasTexture, but for the material's _Mask texture,
 * so the mask can show a different cell from the main texture.
 */
using UnityEngine;

[System.Serializable]
public class SpriteAtlasTextureMask : UnityEngine.MonoBehaviour
{
    public int texWidth = 1;

    public int texHeight = 1;

    public bool clamp;

    public int sprite;

    public SpriteAtlasTextureMask()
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
        if (clamp) pixsize = new Vector2(1.0f / renderer.material.mainTexture.width, 1.0f / renderer.material.mainTexture.height);

        Vector2 texelsize = new Vector2(1.0f / texWidth, 1.0f / texHeight);
        int texcolumn = sprite % texWidth;
        int texrow = sprite / texWidth;

        // The offset is the cell's bottom-left corner, moved in by one texel when clamp is set.
        // Scale then shrinks by two texels to match.
        Vector2 offset = new Vector2(texcolumn * texelsize.x + pixsize.x, 1.0f - texelsize.y - (texrow * texelsize.y) - pixsize.y);

        texelsize -= (pixsize * 2.0f);

        renderer.material.SetTextureOffset("_Mask", offset);
        renderer.material.SetTextureScale("_Mask", texelsize);
    }

    public void Main()
    {
    }
}
