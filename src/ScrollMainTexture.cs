/*
 * While the renderer is enabled and visible, scrolls the main texture right by scrollSpeed per
 * second, resetting its vertical offset to zero.
 */
using UnityEngine;

[System.Serializable]
public class ScrollMainTexture : MonoBehaviour {
	public float scrollSpeed = 0.02f;
	
	public void Update () {
		if (renderer.enabled == true && renderer.isVisible == true)
		{
		float offset = renderer.material.mainTextureOffset.x+Time.deltaTime * scrollSpeed;
		renderer.material.mainTextureOffset = new Vector2(offset,0);
		}
	}
	
	
    public void Main(){}	
	
}
