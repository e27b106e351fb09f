using UnityEngine;
using System.Collections;

[System.Serializable]
public class FlyArtifact : MonoBehaviour
{
	public LayerBody	currentlayer;
	public int					fps=30;
	public float				flytime=0.07f;

	public int					elweight;		// artifact weight
	public Vector3				myscale;		// save artifact size
	public Vector3				targpos;		// target position
	
	private bool				stopArtifactJump =false;

	public bool CheckOtherArtifacts() {
		// check for other artifacts, if there aren't any we're done
		Hashtable	elHash = (Hashtable)currentlayer.elements.Clone();
		Element	elem=null;
		foreach (string ct in elHash.Keys) {
			elem = (Element)elHash[ct];
			// An element counts as another artifact when eldetonate is 3 and its weight differs
			// from this one's; sharing elweight marks it as this same artifact.
			if ((elem.eldetonate==3) && (elem.elweight!=elweight)) return true;
		}
		return false;
	}

	public IEnumerator Start()
	{
		// Registers this artifact's weight before the level can end, so the end-of-level handling
		// can read it.
		GlSingleton.I().ReReg("CollectedArtifact", elweight);
		Msg.Call("TimeStop");
		Msg.Call("PiecesClickOff");
		Msg.Call("DropMagicDevice");
		// artifacts will fly down to the score banner (or wherever it's set)
		targpos=(Vector3)GlSingleton.I().Get("ArtifactPlanePosition");
		// Half a unit nearer the camera than the banner plane, so the artifact draws in front of
		// it when it lands.
		targpos.z-=0.5f;

		// move artifact to front layer
		int		movez;
		movez=11;
		Vector3	zp;

		zp=gameObject.transform.position;
		zp.z=movez;
		gameObject.transform.position=zp;

		// save our original scale
		myscale = gameObject.transform.localScale;

		// PLAY SOUND - "artifact fly"
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound (gameObject,"ArtifactFlySound");
		// artifact zooms larger
		Vector3	maxscale;
		// Grows to 1.5 times the saved scale; DoArtifactJump later tweens back to myscale, so
		// myscale must be read before this grow.
		maxscale=myscale*(1.5f);
		iTween.scaleTo(gameObject, new Hashtable{{"scale", maxscale}, {"transition", "easeInCubic"}, {"time", 0.8f}});
		yield return new WaitForSeconds(0.8f);

		// artifact impact ripple
		iTween.punchPosition(gameObject, new Hashtable{{"time", 2.0f}, {"y", 0.3f}});
		// Waits only 1 of the 2 seconds of the ripple; ShiftArtifact stops that tween and starts
		// its own move.
		yield return new WaitForSeconds(1.0f);
	
		// might have multiple this time

		if (!CheckOtherArtifacts()) Msg.Call("EndLevelMatch3");
	
		// artifact flies back behind board
		StartCoroutine(ShiftArtifact());
		yield return null;
	}
 
 	
 	public IEnumerator ShiftArtifact() 
	{
		Vector3	back;
		Vector3	up;
		back=new Vector3(-1*(2.9f), 2.5f, 11);
		up=new Vector3(-1*(3.9f), 1.5f, 11);

		// move it back to the play area and slide it up
		iTween.stop(gameObject);
		iTween.moveToBezier(gameObject, new Hashtable{{"time", 1.0f}, {"transition", "linear"}, {"isLocal",false}, {"axis","z"}, {"orientToPath",false}, {"bezier", new Vector3[]{back, up}}});
		yield return new WaitForSeconds(1.0f);
		
		// artifact impact ripple
		iTween.punchPosition(gameObject, new Hashtable{{"time", 2.0f}, {"y", 0.3f}});
		yield return null;
	
	}
 
	/// <summary>
	/// Runs on the "ArtifactJump" message and ends by destroying the artifact; "StopArtifactJump"
	/// cuts the flight short.
	/// </summary>
	public IEnumerator DoArtifactJump() 
	{
		stopArtifactJump = false;
		// artifact jump - v0.1, hardwired.
		//  -> artifact jump "jumps" up and comes back down, changed.
		Vector3			arctop;
		float			xytim;
		float			endtime;
		float			z;
		
		// timing; ~1/5 sec per tile, give or take.
		xytim=(Vector3.Distance(gameObject.transform.position, targpos))*flytime;
		// fly up past the top
		z=targpos.z;
		// figure destination Z already, so that tile placement is correct on
		// a rotating board
		Vector3		vz;
		vz=gameObject.transform.position;
		vz.z=z;
		gameObject.transform.position=vz;

		// The bezier's control point is one unit right and one unit down from the start, at the
		// destination depth.
		arctop=gameObject.transform.position+new Vector3(1.0f, -1*(1), 0);
		iTween.stop(gameObject);
		// go up
		iTween.moveToBezier(gameObject, new Hashtable{{"time", xytim}, {"transition", "linear"}, {"isLocal",false}, {"axis","y"}, {"orientToPath",false}, {"bezier", new Vector3[]{arctop, targpos}}});
		// also zoom down as ascend
		iTween.scaleTo(gameObject, new Hashtable{{"scale", myscale}, {"transition", "linear"}, {"time", xytim}});
			
		endtime=Time.time+xytim;
		// Polls every 0.01 seconds instead of one wait, so a stop request is seen within about one
		// step.
		while(endtime>Time.time) {
			yield return new WaitForSeconds(0.01f);
			// make the artifact jump earlier if instructed (rare but required)
			if (stopArtifactJump) {
				// Jumps both tweens to their end values, so the artifact still ends on targpos at
				// full myscale.
				iTween.finish(gameObject);			
				break;
			}
		}
			
		// done we should land on the destination tile, when we do, kill the artifact
		Msg.Call("ArtifactLanding");
		// Moved to z = -1 before destroy, the same front depth FlyCoin uses.
		z=-1;
		Vector3	nsp;
		nsp=gameObject.transform.position;
		nsp.z=z;
		gameObject.transform.position=nsp;
		Destroy(gameObject);
		yield return null;
	}
	
	public void StopArtifactJump() {
		// Only sets the flag; DoArtifactJump clears it again at its start.
		if (!stopArtifactJump) stopArtifactJump=true;
	}

	public void ArtifactJump() {
		StartCoroutine(DoArtifactJump());
	}

	public void OnEnable() {
		Msg.AddListener ("ArtifactJump", ArtifactJump);
		Msg.AddListener ("StopArtifactJump", StopArtifactJump);
	}

	public void OnDisable() {
		Msg.RemoveListener ("ArtifactJump", ArtifactJump);
		Msg.RemoveListener ("StopArtifactJump", StopArtifactJump);
	}
}
