/*
 * Fades a renderer's material alpha in, holds it, then fades it out, driven each frame by Update
 * through the fade state: -1 fading in, 0 holding, 1 fading out, 99 idle. Go starts a cycle and
 * Stop forces the fade-out; all durations are in milliseconds.
 */
using UnityEngine;

[System.Serializable]
public class FadeInOut : MonoBehaviour
{
	public int fit = 50;
	public int vwt = 100;
	public int fot = 50;
	public float acalc;

	int fade;
	float alphaMax;
	Color scolor;
	
	float astep;
	float ct;
	float et;
	
	public void Awake()
	{
		// Starts idle until Go; the base colour is captured here, so Go must come after Awake.
		fade = 99;
		scolor = renderer.material.color;
	}
	
	public void Go(float _alphaMax, int fadeInTime, int viewTime, int fadeOutTime)
	{
		fit = fadeInTime;
		vwt = viewTime;
		fot = fadeOutTime;
		alphaMax = _alphaMax;
		// 99999 as the fade-in time skips fading in and shows alphaMax at once; 99999 as the
		// fade-out time keeps the object shown after the hold.
		if(fadeInTime==99999)
		{
			astep = alphaMax/(0.001f*vwt);
			et = Time.time + 0.001f*vwt;
			scolor.a = alphaMax;
			renderer.material.color = scolor;
			fade = 0;
			return;
		}
		astep = alphaMax/(0.001f*fit);
		et = Time.time + 0.001f*fit;
		scolor.a = 0;
		renderer.material.color = scolor;
		fade = -1;
   }
   
   public void Stop()
   {
   		astep = alphaMax/(0.001f*fot);
		et = Time.time + 0.001f*fot;
		fade = 1;
   }
   
   public void Update()
   {
   		ct = Time.time;
   		switch(fade)
   		{
   			case -1:
				if(ct > et)
				{
					scolor.a = alphaMax;
					renderer.material.color = scolor;
					et = Time.time + 0.001f*vwt;
		   			fade = 0;
				}
				else
				{
					// Alpha rises linearly to alphaMax: alphaMax 1 and fit 500 give astep 2 per
					// second, so 0.25 s before et the alpha is 0.5.
					acalc = alphaMax-(et-ct)*astep;
					scolor.a = acalc;
					renderer.material.color = scolor;
				}
   				break;
   			case 0:
				if(ct > et)
				{
			   		if(fot==99999)
			   			fade = 99;
			   		else
			   		{
						astep = alphaMax/(0.001f*fot);
						et = Time.time + 0.001f*fot;
						fade = 1;
					}
				}
				break;
   			case 1:
				if(ct > et)
				{
					scolor.a = 0;
					renderer.material.color = scolor;
					fade = 99;
				}
				else
				{
					// The fade-out always starts from alphaMax, even when Stop interrupts a
					// fade-in.
					acalc = (et-ct)*astep;
					scolor.a = acalc;
					renderer.material.color = scolor;
				}
   				break;
   			}
   }
   
	public void Main()
	{
	}
}
