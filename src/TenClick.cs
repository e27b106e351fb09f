/*
 * Handles a click on this object by casting a ray from the Camera held in GlSingleton through the
 * cursor. It hands the nearest visible, non-transparent textured hit to the ObjectFound coroutine
 * of the object returned by GetTen. After one such hit, later clicks do nothing.
 */
using System;

[System.Serializable]
public class TenClick : UnityEngine.MonoBehaviour
{
	public bool found;
	
	public TenClick()
	{
	}
	
	public void OnMouseDown()
	{
		UnityEngine.Camera camera = (UnityEngine.Camera)GlSingleton.I().@Get("Camera");
		UnityEngine.Vector3 mousePos = UnityEngine.Input.mousePosition;
		if (!found)
		{
			// found latches true after the first success and stops further searches.
			found = FindObject(camera.ScreenPointToRay(mousePos));
		}
	}
	
	public bool FindObject(UnityEngine.Ray ray)
	{
		UnityEngine.RaycastHit[] arr = (UnityEngine.RaycastHit[])null;
		int i = 0;
		UnityEngine.Vector2 texPos;
		UnityEngine.Renderer render = (UnityEngine.Renderer)null;
		UnityEngine.Texture2D texture2D = (UnityEngine.Texture2D)null;
		UnityEngine.Color color;
		arr = UnityEngine.Physics.RaycastAll(ray);
		System.Array.Sort(arr, (a, b) => a.distance.CompareTo(b.distance));
		for (i = 0; i < arr.Length; i++)
		{
			// Hits are sorted by distance, so the nearest enabled hit with a non-transparent pixel
			// wins.
			if (arr[i].transform.gameObject.renderer != null && arr[i].transform.gameObject.renderer.enabled)
			{
				texPos = arr[i].textureCoord;
				render = arr[i].collider.renderer;
				texture2D = (UnityEngine.Texture2D)render.material.mainTexture;
				// textureCoord is in 0..1, so it is scaled to pixels: (0.5, 0.25) on a 256x128
				// texture reads pixel (128, 32).
				texPos.x *= texture2D.width;
				texPos.y *= texture2D.height;
				color = texture2D.GetPixel((int)texPos.x, (int)texPos.y);
				if (color.a != 0f)
				{
					GlSingleton.I().@GetTen().StartCoroutine_Auto(GlSingleton.I().@GetTen().ObjectFound(arr[i].transform.gameObject));
					return true;
				}
			}
		}
		return false;
	}
	
	public void Main()
	{
	}
}
