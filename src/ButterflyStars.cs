/*
 * Plays a timed effect in reply to the "Butterfly" message. While enabled it listens for that
 * message, and each one spawns the effect prefab as a child at this object's position and destroys
 * it three seconds later.
 */
using UnityEngine;
using System.Collections;
	
	[System.Serializable]
	public class ButterflyStars:MonoBehaviour{
		public string sndName;
		public GameObject effect;
		public ButterflyStars() {
			sndName = "ButtonClickSound";
		}
		public void  OnEnable (){
			Msg.AddListener("Butterfly", new MsgDelegate(Butterfly)); 
		}
		public void  OnDisable (){
			Msg.RemoveListener("Butterfly", new MsgDelegate(Butterfly)); 
		}
		public void  Butterfly (){
			StartCoroutine(DoButterfly());
		}
		public IEnumerator  DoButterfly (){
			GameObject eff = Instantiate(effect, transform.position, Quaternion.identity) as GameObject;
			eff.transform.parent = transform;
			yield return new WaitForSeconds(3);
			Destroy(eff);
		}
	}
