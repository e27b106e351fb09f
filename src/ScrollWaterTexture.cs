/*
 * While visible, drifts the main texture right and the "_Clouds" texture left at scrollSpeed per
 * second, each bobbing vertically.
 */
using UnityEngine;

[System.Serializable]
public class ScrollWaterTexture : MonoBehaviour {
	public float scrollSpeed = 0.01f;
	
	public void Update () {
		if (renderer.enabled == true && renderer.isVisible == true)
		{
		 float timed = Time.deltaTime;
		 float time= Time.time;
		Vector2 fvec2=new Vector2();
		fvec2=renderer.material.mainTextureOffset;
		fvec2.x+=timed * scrollSpeed;
		// Adds sin(Time.time) times 5% of scrollSpeed each frame; with 0.01 that step is at most
		// 0.0005.
		fvec2.y+=Mathf.Sin(time) * scrollSpeed * 0.05f;
		renderer.material.mainTextureOffset=fvec2;
		
		fvec2=renderer.material.GetTextureOffset("_Clouds") ;
		fvec2.x-=timed * scrollSpeed;
		fvec2.y+=Mathf.Cos(time) * scrollSpeed * 0.05f;
		renderer.material.SetTextureOffset("_Clouds", fvec2);
		}
	}
	
	
    public void Main(){}	
	
}
