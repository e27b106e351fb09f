using System;
using UnityEngine;

[SerializableAttribute]
public class GrabRender : MonoBehaviour
{
	public void OnPostRender()
	{
		// Needs "ScreenRect" registered as a Rect, otherwise the cast throws.
		Rect area = (Rect) GlSingleton.I().Get("ScreenRect");
		// A new texture is created every frame; the previous one is destroyed once replaced
		// in the registry.
		Texture2D grabTexture = new Texture2D((int) area.width, (int) area.height, TextureFormat.ARGB32, false);
		grabTexture.ReadPixels(area, 0, 0, false);
		grabTexture.Apply();
		if (GlSingleton.I().Cont("GrabRender"))
		{
			Texture2D previousTexture = GlSingleton.I().Get("GrabRender") as Texture2D;
			GlSingleton.I().Set("GrabRender", grabTexture);
			if (previousTexture != null)
			{
				Destroy(previousTexture);
			}
		}
		else
		{
			GlSingleton.I().Reg("GrabRender", grabTexture);
		}
	}

	public void Main()
	{
	}
}
