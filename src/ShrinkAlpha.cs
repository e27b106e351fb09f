/*
 * While enabled, it listens for StartShrinkAlpha and StopShrinkAlpha. Between the two messages,
 * each frame it sets the material alpha to the object's y scale.
 */
using UnityEngine;

[System.Serializable]
public class ShrinkAlpha : MonoBehaviour
{
	public Color scolor;
	public float alpha;
	public bool iStart = false;

	public void OnEnable()
	{
		// Registered on enable and removed on disable, so a disabled object does not respond.
		Msg.AddListener("StartShrinkAlpha", StartShrinkAlpha);
		Msg.AddListener("StopShrinkAlpha", StopShrinkAlpha);
	}
	public void OnDisable()
	{
		Msg.RemoveListener("StartShrinkAlpha", StartShrinkAlpha);
		Msg.RemoveListener("StopShrinkAlpha", StopShrinkAlpha);
	}
	public void StartShrinkAlpha(){
		iStart = true;
	}

	public void StopShrinkAlpha(){
		iStart = false;
	}

	public void Update()
	{
		if(iStart)
		{
			scolor = renderer.material.color;
			alpha = transform.localScale.y;
			// E.g. scale 0.5 gives alpha 0.5, while 0.03 snaps to 0.
			if(alpha < 0.04f) alpha = 0;
			scolor.a = alpha;
			renderer.material.color = scolor;
		}
	}

	public void Main ()
	{
	}
}
