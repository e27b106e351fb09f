/*
 * Bobs the object along its local Y with a sine wave, stepped by a coroutine about fps times per
 * second while the component is enabled; quakeEnable gates the motion without stopping the loop,
 * and Start seeds a random phase.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
//Колебание score
public class ScoreQuake : MonoBehaviour
{
 public float quakeSpeed = 5.0f;
 public int fps = 30;
 public float positionRatio = 0.03f; 

 private float dTime;
 
private float oldTime;
private float poffs; 
private float oldpoffset = 0.0f; 
public bool quakeEnable = false;

public void Start(){oldTime = Time.time; poffs = Random.value*84*quakeSpeed; quakeEnable = true;}
public void QuakeEnable(){oldTime = Time.time; quakeEnable = true;}
public void QuakeDisable(){ quakeEnable = false;}
public IEnumerator QuakeDisableEx()
{ quakeEnable = false; yield return new WaitForSeconds(0.1f); Destroy(this); yield return null; }
public void OnDisable(){StopCoroutine("Quake");}
 public void OnEnable()
 {
  dTime = 1.0f/fps;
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

		addtime = (start - oldTime) * quakeSpeed;
		poffs += addtime * 2.0f;

		float newpoffset = Mathf.Sin(poffs) * positionRatio;
	
		// Adding only the change since the last tick keeps the bob centred on wherever the object
		// otherwise sits.
		float newy = transform.localPosition.y + (newpoffset - oldpoffset);
		Vector3 pos;
		pos = transform.localPosition;
		pos.y = newy;
		transform.localPosition = pos;
		oldpoffset = newpoffset;
		}
		oldTime = start;
		

		float difftime;
		difftime = delaytime - Time.time;
		// Sleeps for the rest of the 1/fps slot, or for one frame if the tick overran.
		if(difftime > 0f)
		yield return new WaitForSeconds(difftime);
		else
		yield return null;
       
		}
}

 public void Main ()
 {}
 }
