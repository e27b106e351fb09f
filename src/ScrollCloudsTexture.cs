/*
 * While the renderer is enabled and visible, shifts the "_Clouds" texture offset right by
 * scrollSpeed per second.
 */
using UnityEngine;

[System.Serializable]
public class ScrollCloudsTexture : MonoBehaviour {
	public float scrollSpeed = 0.02f;
	
	public void Update () {
		if (renderer.enabled == true && renderer.isVisible == true)
		{
		Vector2 fvec2=renderer.material.GetTextureOffset("_Clouds");
		fvec2.x+=Time.deltaTime * scrollSpeed;
		renderer.material.SetTextureOffset("_Clouds", fvec2);
		}
	}
	
	
    public void Main(){}	
	
}
