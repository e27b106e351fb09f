/*
 * Spins an object and flickers its size at a capped update rate. Start hides the renderer, polls
 * every 0.01 seconds until GlSingleton's Cont reports "Camera", and sets the turn rate. After 0.2
 * seconds it sets iDo and shows the renderer. DoRotate runs from OnEnable to OnDisable, but it
 * changes the object only once iDo is set.
 */
using UnityEngine;
using System.Collections;
 
[System.Serializable]
public class FirePlane : MonoBehaviour {
 
    public int fps = 30;
    public float angleRotate = 2f;
 
    private float ang;
    private float dTime;
    private float oldTime;
    private bool iDo = false;
    private Camera cam;
 
    private Vector3 sc;
    private Vector3 forw;
 
    public IEnumerator Start () {
    	sc = Vector3.one * 0.8f;
    	renderer.enabled = false;
    	while(!GlSingleton.I().Cont("Camera"))
    		yield return new WaitForSeconds(0.01f);
    	cam = (Camera)GlSingleton.I().Get("Camera");
    	forw = cam.transform.forward;
    	// Degrees per second, e.g. 2 * 30 = 60.
    	ang = angleRotate * fps;

    	yield return new WaitForSeconds(0.2f);

    	iDo = true;
    	renderer.enabled = true;
    }
 
    public void OnDisable () {
        // Stopping by name works because OnEnable starts the coroutine by the same string.
        StopCoroutine( "DoRotate" );
    }
 
    public void OnEnable () {

        dTime = 1.0f / fps;
        StartCoroutine( "DoRotate" );
    }
 
    public IEnumerator DoRotate () {
 
        while ( true ) {
            yield return null;

            var currTime = Time.time;
            var d = currTime + dTime;
 
 			if(iDo){
            // The angle comes from the total Time.time rather than accumulating, e.g. at 60
            // degrees per second and t = 3 it is 180.
            var radAngel = ang * currTime;
            var blTmp = Quaternion.AngleAxis(radAngel, Vector3.up);
            var q = Quaternion.LookRotation(Vector3.up, Vector3.forward) * blTmp;
            transform.rotation = q;

            // A random scale between 0 and 0.8 on each update produces the flicker.
            transform.localScale = sc*UnityEngine.Random.value;
            }

            // Waits only for what remains of the 1/fps slot.
            var delay = d - Time.time;
            if ( delay > 0 ) {
                yield return new WaitForSeconds(delay);
            }
        }
 
    }
}
