/*
 * Launches a piece in a straight line that freezes each board cell it passes, then removes itself
 * once it is more than 2 pixels off screen. Do sets the tick length, records the start cell,
 * starts DoExplode and begins a linear tween over launchTime; the loop acts only after iDo is set.
 * visited and oldvCR carry the last handled cell between ticks.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FlyFreeze : MonoBehaviour
{
	public LayerBody	currentlayer;
	public Vector2		directionLaunch;
	public int					fps=30;
	public float				launchTime=4;
	
	private float				dTime;
	private bool				iDo=false;

	private Hashtable 		visited = new Hashtable();
	private Camera				cam= (GlSingleton.I().Get("Camera") as Camera);
	private Vector2			oldvCR;

	public void Do() {
		dTime=1.0f/fps;
		Vector2 sv= currentlayer.GetCRObject(transform.localPosition);
		visited.Add(sv, 1);
		oldvCR=sv;

		StartCoroutine(DoExplode());

		// fly horizontally bring me to the edge of the screen.
		iDo=true;
		Vector3 vp= transform.localPosition+(Vector3)(directionLaunch*11);
		iTween.moveTo(gameObject, new Hashtable{{"time", launchTime}, {"position", vp}, {"transition", "linear"}});
	}

	public IEnumerator DoExplode() {
		float		endTime;
		while(true) {
			endTime=Time.time+dTime;
			if (iDo) {
				// where am i now
				Vector3 cp = cam.WorldToScreenPoint(transform.position);

				if ((cp.x>(Screen.width+2)) || (cp.x<-2) || (cp.y > Screen.height+2) || (cp.y<-2)) {
					GlSingleton.I().ClearHash(visited);
					iTween.stop(gameObject);
					// despawn
					Destroy(gameObject);
				}
				else {
					// Samples the cell one elSize behind the piece along the direction, so a cell
					// freezes only after the piece has passed it.
					Vector2 cr= currentlayer.GetCRObject(transform.localPosition-(Vector3)(directionLaunch*currentlayer.elSize));


				if (!visited.Contains(cr)) {
					// The cast truncates the cell distance, so a jump of 2.9 cells yields 2
					// freezes.
					int d= (int)(cr-oldvCR).magnitude;
				
					if (d>0) {
						// not night, add all points from old to new
						for(int i=1;i<=d;i++) {
							Vector2 o=oldvCR+(directionLaunch    *i);
							GlSingleton.I().GetGA().FreezeBlock(o);
						}
					}
				
					visited.Add(cr, 1);
					oldvCR=cr;
				}
				}
			}

			float		delTime=endTime-Time.time;
			// wait for delTime...
			if (delTime>0)
				yield return new WaitForSeconds(delTime);
			else
				yield return null;
		}
	}

	public void OnEnable() {
		dTime=1.0f/fps;
		StartCoroutine("DoExplode");
	}

	public void OnDisable() {
		StopCoroutine("DoExplode");
	}
}
