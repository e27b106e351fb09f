/*
 * Launches a piece that explodes its starting block with a sound, then explodes every cell it
 * crosses until it leaves the screen. Do records the start cell and starts a linear tween.
 * DoExplode, started on enable, ticks at fps and does nothing until Do sets iDo. Both share
 * visited, which keeps a cell from being processed twice, and oldvCR, the last processed cell.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FlyDestruct : MonoBehaviour
{
	public string						sndName;

	public LayerBody	currentlayer;
	public Vector2		directionLaunch;
	public int					fps=30;
	public float				launchTime=2;
	
	private float				dTime;
	private bool				iDo=false;
	private Hashtable 	visited = new Hashtable();
	private Camera			cam= (GlSingleton.I().Get("Camera") as Camera);

	private Vector2			startvCR;
	private Vector2			oldvCR;

	public void Do() {
			startvCR=currentlayer.GetCRObject(transform.localPosition);
			visited.Add(startvCR, 1);
			oldvCR=startvCR;

			// play a sound...
			(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound (gameObject, sndName);
			GlSingleton.I().GetGA().ExplodeBlockNow(startvCR);

		// fly horizontally bring me to the edge of the screen.
		iDo=true;
		Vector3 vp= transform.localPosition+(Vector3)(directionLaunch*11);
		iTween.moveTo(gameObject, new Hashtable{{"time", launchTime}, {"position", vp}, {"transition", "linear"}});
	}

	public IEnumerator DoExplode() {
		float		endTime;
		while(true) {

		// endTime is set before the work, so the wait at the end of the loop subtracts the time
		// spent; at fps 30 each tick lasts about 0.033 s.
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

				// Samples the cell under the piece's current position, with no offset.
				Vector2 cr= currentlayer.GetCRObject(transform.localPosition);

				if (!visited.Contains(cr)) {
					int d= (int)(cr-oldvCR).magnitude;
				
					if (d>0) {
						// not night, add all points from old to new
						for(int i=1;i<=d;i++) {
							Vector2 o=oldvCR+(directionLaunch    *i);
							GlSingleton.I().GetGA().ExplodeElementsNow(o);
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
