/*
 * Turns a clicked coin into a copy that follows the cursor. On a left click, if no coin is
 * following the cursor and the charge check for the current game type passes, it hides this coin
 * and spawns a clone that carries CoinClone. The static flag is shared by every ConsoleCoin, so no
 * further pick starts until something resets it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ConsoleCoin : MonoBehaviour {
	
	public GameObject coin;
	public static bool followCursor = false;
	
	public void Start () {
		// Makes sure a MeshCollider exists, because OnMouseDown only fires on objects that have a
		// collider.
		var coinComponent=gameObject.GetComponent("MeshCollider");
		if (!coinComponent)
		coinComponent=gameObject.AddComponent("MeshCollider");
	}
	
	public void PickCoin () {
		gameObject.renderer.enabled = false;
	}
	
	public void UnpickCoin () {
		gameObject.renderer.enabled = true;
	}
	
	
	public void OnMouseDown(){
		if ((followCursor==false)&&(Input.GetMouseButton(0))){
			if (ChargeDevice.GetChargeState(ChargeDevice.GetCoinEnergyID((GlSingleton.I().GetString("GameType"))))){
				StartCoroutine(Clone());
				PickCoin();
				followCursor=true;
			}
		}
	}
	
	
	public IEnumerator Clone(){
		// The clone takes this coin's parent and local rotation, then loses the ConsoleCoin and
		// ChargeDevice components it copied, so it cannot start picks of its own.
		coin=(GameObject)Instantiate(this.gameObject);
		coin.transform.parent=this.gameObject.transform.parent;
		coin.transform.localRotation=this.gameObject.transform.localRotation;
		var oscript=(CoinClone)coin.AddComponent(typeof(CoinClone));
		oscript.picker=this;
		
		
		var otherscript=coin.GetComponent(typeof(ConsoleCoin)) as ConsoleCoin;
		if (otherscript)
		Destroy(otherscript);
		
		var coinbtn=coin.GetComponent(typeof(Button_CoinMouseOver)) as Button_CoinMouseOver;
		coinbtn.iClone=true;
		
		var chargescript=coin.GetComponent(typeof(ChargeDevice)) as ChargeDevice;
		if (chargescript)
		Destroy(chargescript);
		
		
		// The copied collider is destroyed and a new one is added a frame later. Destroy is
		// deferred to the end of the frame, so adding one straight away would run while the old
		// one still exists.
		var othercoll=coin.GetComponent(typeof(MeshCollider)) as MeshCollider;
		Destroy(othercoll);
		yield return null;
		othercoll=coin.AddComponent(typeof(MeshCollider)) as MeshCollider;
	}
}
