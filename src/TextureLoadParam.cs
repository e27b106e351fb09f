// What FileUtils.LoadTexture reads (image path and texture size) and where it puts the texture.
using System;
using UnityEngine;

public class TextureLoadParam
{
	public string path;
	public int width;
	public int height;
	public Texture2D tex;

	public TextureLoadParam(string path, int width, int height)
	{
		this.path = path;
		this.width = width;
		this.height = height;
	}
}
