/*
 * Averages the frame rate over windows of updateInterval seconds and writes it to the GUIText on
 * the same object; Start disables the component when that GUIText is missing.
 */
using System;

[System.Serializable]
public class FPS : UnityEngine.MonoBehaviour
{
	public float updateInterval = 0.5f;
	private float accum = 0f;
	private int frames = 0;
	private float timeleft;
	
	public FPS()
	{
	}
	
	public void Start()
	{
		if (!(bool)((UnityEngine.GUIText) this.GetComponent(typeof(UnityEngine.GUIText))))
		{
			UnityEngine.MonoBehaviour.print("FramesPerSecond needs a GUIText component!");
			((UnityEngine.Behaviour) this).enabled = false;
		}
		else
		{
			timeleft = updateInterval;
		}
	}
	
	public void Update()
	{
		timeleft -= UnityEngine.Time.deltaTime;
		// Each frame adds its instant rate scaled by timeScale; at timeScale 1 and deltaTime 0.02
		// each frame adds 50, so about 25 frames in 0.5 s average to 50.00.
		accum += UnityEngine.Time.timeScale / UnityEngine.Time.deltaTime;
		++frames;
		if (!(timeleft > 0f))
		{
			((UnityEngine.GUIText)this.GetComponent(typeof(UnityEngine.GUIText))).text = string.Empty + (accum / frames).ToString("f2");
			timeleft = updateInterval;
			accum = 0f;
			frames = 0;
		}
	}
	
	public void Main()
	{
	}
}
