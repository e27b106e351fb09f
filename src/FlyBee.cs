/*
 * Launches a piece in a straight line, exploding each board cell it passes until it leaves the
 * screen. Do explodes the start cell and begins a linear tween. DoExplode, started on enable,
 * polls at fps but acts only after Do sets iDo, and it shares visited and oldvCR with Do.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FlyBee : MonoBehaviour
{
	public LayerBody	currentlayer;
	public Vector2		directionLaunch;
	public int					fps=30;
	public float				launchTime=2;
	
	private float				dTime;
	private bool				iDo=false;

	private Hashtable 		visited = new Hashtable();
	private Camera				cam= (GlSingleton.I().Get("Camera") as Camera);
	private Vector2			oldvCR;

	public void Do() {
		Vector2 sv= currentlayer.GetCRObject(transform.localPosition);
		visited.Add(sv, 1);
		oldvCR=sv;

		// do bee single explode now...
		GlSingleton.I().GetGA().ExplodeElementsNow(sv);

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
				// Samples the cell one elSize ahead along the direction, so cells go off before
				// the piece reaches them.
				Vector2 cr= currentlayer.GetCRObject(transform.localPosition+(Vector3)(directionLaunch*currentlayer.elSize));


				if (!visited.Contains(cr)) {
					// The cells in between are stepped along directionLaunch; for example, from
					// (2,5) to (5,5) with direction (1,0), d is 3, and (3,5), (4,5) and (5,5)
					// explode.
					int d= (int)(cr-oldvCR).magnitude;
				
					if (d>0) {
						// not night, add all points from old to new
						for(int i=1;i<=d;i++) {
							Vector2 o=oldvCR+(directionLaunch    *i);
							GlSingleton.I().GetGA().ExplodeElements(o);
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
