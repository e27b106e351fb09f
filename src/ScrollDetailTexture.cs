/*
 * While the renderer is enabled and visible, shifts the "_Detail" texture offset right by
 * scrollSpeed per second.
 */
using UnityEngine;

[System.Serializable]
public class ScrollDetailTexture : MonoBehaviour {
	public float scrollSpeed = 0.02f;
	
	public void Update () {
		if (renderer.enabled == true && renderer.isVisible == true)
		{
		Vector2 fvec2=renderer.material.GetTextureOffset("_Detail");
		fvec2.x+=Time.deltaTime * scrollSpeed;
		renderer.material.SetTextureOffset("_Detail", fvec2);
		}
	}
	
	
    public void Main(){}	
	
}
