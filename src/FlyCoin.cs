using UnityEngine;
using System.Collections;

[System.Serializable]
public class FlyCoin : MonoBehaviour
{
	public LayerBody	currentlayer;
	public int					fps=30;
	public float				flytime=0.15f;

	public int					cointype;


	/// <summary>
	/// Falls back to the "Match3Coin" object when none is set.
	/// </summary>
	public GameObject	targ;			// travel towards this object, local coords

	public IEnumerator Do() {
		if (!targ) targ=GlSingleton.I().GetGO("Match3Coin");

		// travel towards a target
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound (gameObject,"CoinFlySound");
		// The target is turned into the parent's local space, since moveTo here is given a local
		// position.
		Vector3 sp= gameObject.transform.parent.InverseTransformPoint(targ.transform.position);
		// same z level...
		sp.z=gameObject.transform.localPosition.z;

		// Flight time grows with distance: 4 units at flytime 0.15 takes 0.6 seconds.
		float		mtim= Vector3.Distance(gameObject.transform.localPosition, sp)*flytime;
		iTween.moveTo(gameObject, new Hashtable{{"position", sp}, {"time", mtim}});
		yield return new WaitForSeconds(mtim);

		// wait for the time to expire
		// and shrink down
		Vector3		ssc;
		// Shrinks to a tenth of its size over 0.3 seconds after arrival.
		ssc=gameObject.transform.localScale*(0.1f);
		iTween.scaleTo(gameObject, new Hashtable{{"scale", ssc}, {"time", 0.3f}});
		// wait for the zoom effect...
		yield return new WaitForSeconds(0.3f);

		// steal to the front...
		int		movez;
		movez=-1;
		Vector3	zp;

		zp=gameObject.transform.position;
		zp.z=movez;
		gameObject.transform.position=zp;

		// fire an event...
		if (GlSingleton.I().Cont("GameType")) {
			string		mode;
			mode=GlSingleton.I().GetString("GameType");
			// Charge is added only when a non-empty game type is registered; otherwise the coin
			// just plays its sound and dies.
			if ((mode!=null) && (mode!=string.Empty))
				Msg.Call("AddCountCharge", ChargeDevice.GetCoinEnergyID(mode), cointype);
		}
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound (gameObject,"CoinDropSound");
		AudioClip ac;
		ac=GlSingleton.I().GetSE("CoinDropSound").snd;
		// Waits the clip's length so the drop sound can finish before the object is destroyed.
		yield return new WaitForSeconds(ac.length);

		// kill
		Destroy(gameObject);
		yield return null;
	}
}
