/*
 * Keypad plus and minus change this object's ChargeDevice count by one. The new value goes out as
 * a SetCountCharge message keyed by the coin-energy ID for the current GameType, and cdev.count is
 * never written here.
 */
using UnityEngine;

[System.Serializable]
public class EditCoinCharge : MonoBehaviour
{
	public ChargeDevice cdev;

	public void Start()
	{
		// Update reads cdev.count, so the object needs a ChargeDevice component.
		cdev = (ChargeDevice)gameObject.GetComponent("ChargeDevice");
	}

	public void Update()
	{
		float newCount = 0f;
		string cgen = null;
		if(Input.GetKeyDown (KeyCode.KeypadPlus))
		{
			newCount = cdev.count+1;
			cgen = GlSingleton.I().GetString("GameType");
			Msg.Call ("SetCountCharge", ChargeDevice.GetCoinEnergyID(cgen), newCount);
		}
		if(Input.GetKeyDown (KeyCode.KeypadMinus))
		{
			newCount = cdev.count-1;
			cgen = GlSingleton.I().GetString("GameType");
			Msg.Call ("SetCountCharge", ChargeDevice.GetCoinEnergyID(cgen), newCount);
		}
	}

	public void Main () {}
}
