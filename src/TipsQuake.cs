/*
 * Wobbles a tip's texture object with two sine waves, one swinging its rotation about local Y and
 * one pulsing its uniform scale, stepped by a coroutine about fps times per second. quakeEnable
 * gates the motion. QuakeEnable and QuakeDisable are coroutines that flip it after a random delay
 * of up to 0.05 seconds. QuakeDisable and OnDisable restore the rotation and scale saved in Start.
 */
using UnityEngine;
using System.Collections;

//Shake текстуры в tips
[System.Serializable]
public class TipsQuake : MonoBehaviour {
	 
public int fps = 30;
 public float scaleSpeed = 3.0f;
 public float rotateSpeed = 2.0f;
 public float rotateRatio = 2.0f;
 public float scaleRatio = 0.01f;
 public bool quakeEnable = false;

 private float dTime;
 
 private float roffs = 0;
 private float soffs = 0;
 private float oldsoffset = 0.0f;
 private float oldroffset = 0.0f;
 private float oldTime;
 private Quaternion startRotation;
 private Vector3 startScale;

public void Start(){roffs=0;soffs=0;
startRotation = transform.rotation; startScale = transform.localScale; 
oldTime = Time.time; quakeEnable = true;}
public IEnumerator QuakeEnable () { yield return new WaitForSeconds(Random.value*0.05f);  oldTime = Time.time; quakeEnable = true; yield return null;}
public IEnumerator QuakeDisable() { yield return new WaitForSeconds(Random.value*0.05f); quakeEnable = false; yield return new WaitForSeconds(0.1f); transform.rotation = startRotation; transform.localScale = startScale; yield return null;}

public void OnDisable(){StopCoroutine("Quake"); transform.rotation = startRotation; transform.localScale = startScale;}
 public void OnEnable()
 {
  dTime= 1.0f/fps;
 StartCoroutine("Quake"); }
 
 public IEnumerator Quake ()
 {while (true)
		{
		float start = Time.time; 
		float delaytime = start + dTime;
		
		//Movement
		if(quakeEnable)
		{
		float addtime;
		float wdegrotation;
		float wscale;

		addtime = (start - oldTime) * rotateSpeed;
		roffs += addtime;
		wdegrotation = Mathf.Sin(roffs) * rotateRatio;
		// Rotating by the difference from the last angle keeps the swing within plus or minus
		// rotateRatio degrees of where it began.
		transform.Rotate(0, wdegrotation-oldroffset, 0);
		 
		oldroffset = wdegrotation;
		
		addtime = (start - oldTime) * scaleSpeed;
		soffs += addtime;
		wscale = Mathf.Sin(soffs) * scaleRatio;
		// Scale likewise changes only by the delta, so with scaleRatio 0.01 each axis stays within
		// 0.01 of its base.
		transform.localScale += Vector3.one * (wscale-oldsoffset);
		  
		oldsoffset = wscale;
		oldTime = start;//нужно только один раз
		}

		float difftime;
		difftime = delaytime - Time.time;
		if(difftime > 0f)
		yield return new WaitForSeconds(difftime);
		else
		yield return null;
       
		}
}
  
public void Main(){}
} 
