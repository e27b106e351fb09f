/*
 * Turns its object about its local Y axis at angleRotate times fps degrees per second (60 by
 * default), stepping about fps times a second while enabled.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable()]
public class RotateY : MonoBehaviour {
	public int fps = 30;
	public float angleRotate = 2;
	private float ang;
	private float dTime;
	private float oldTime;
	private bool iDo = false;
	
	public void Start () {
		ang = angleRotate * fps;
		oldTime = Time.time;
		iDo = true;
	}
	
	public void OnDisable () {
		StopCoroutine( "DoRotate" );
	}
	
	public void OnEnable () {
		dTime = 1.0f / fps;
		StartCoroutine( "DoRotate" );
	}
	
	public IEnumerator DoRotate ()  {
		while ( true ) {
			float time = Time.time;
			float timeTarget = time + dTime;
			// Each step rotates by the speed times the time elapsed since the previous step, so
			// uneven waits keep the speed steady; iDo stays false until Start has run.
			if ( iDo ) transform.Rotate( 0, ang * (time - oldTime), 0 );			
			oldTime = time;
			float sl = timeTarget - Time.time;
			if (sl > 0) yield return new WaitForSeconds( sl );
			else yield return null;
		}
	}
	
	public void Main () {
	}	
}
