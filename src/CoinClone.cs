/*
 * A coin token that follows the mouse until it is spent or cancelled. Each frame it snaps to the
 * cursor at z = 3, and holding the right button cancels it. A click raycasts through every
 * collider under the cursor and acts on the first hit whose name it knows and that accepts the
 * coin. Spending empties the coin meter for the current game type and then fills or triggers the
 * target. Every exit, including the DropMagicDevice and ForcedHide messages, goes through
 * Destruct.
 */
using System;
using Boo.Lang;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class CoinClone : MonoBehaviour
{
	/// <summary>
	/// Must be set before Destruct runs, which calls UnpickCoin on it.
	/// </summary>
	public ConsoleCoin picker;

	public bool followCursor;

	public CoinClone()
	{
		followCursor = true;
	}

	public void OnEnable()
	{
		Msg.AddListener("DropMagicDevice", new MsgDelegate(DropMagicDevice));
		Msg.AddListener("ForcedHide", new MsgDelegate(DropMagicDevice));
	}

	public void OnDisable()
	{
		Msg.RemoveListener("ForcedHide", new MsgDelegate(DropMagicDevice));
		Msg.RemoveListener("DropMagicDevice", new MsgDelegate(DropMagicDevice));
	}

	public void DropMagicDevice()
	{
		Destruct();
	}

	public void Update()
	{
		if (followCursor)
		{
			base.gameObject.transform.position = MousePos();
			if (Input.GetMouseButton(1))
			{
				Destruct();
			}
		}
	}

	public Vector3 MousePos()
	{
		Camera camera = (Camera)Boo.Lang.Runtime.RuntimeServices.Coerce(GlSingleton.I().Get("Camera"), typeof(Camera));
		Vector3 worldPos = camera.ScreenToWorldPoint(Input.mousePosition);
		worldPos.z = 3;
		return worldPos;
	}

	public void OnMouseDown()
	{
		// A click while the right button is held is left to the cancel in Update.
		if (Input.GetMouseButton(1))
		{
			return;
		}
		int i = default(int);
		RaycastHit[] hits = null;
		Camera camera = (Camera)Boo.Lang.Runtime.RuntimeServices.Coerce(GlSingleton.I().Get("Camera"), typeof(Camera));
		Ray ray = camera.ScreenPointToRay(Input.mousePosition);
		// Hits are scanned until one of them acts, so a coin over several targets acts only once.
		hits = Physics.RaycastAll(ray);
		int energyID = default(int);
		bool acted = false;
		// A device target that refuses the coin leaves acted false, so the scan goes on to the
		// next hit.
		for (i = 0; i < hits.Length && !acted; i = checked(i + 1))
		{
			switch (((UnityEngine.Object)hits[Boo.Lang.Runtime.RuntimeServices.NormalizeArrayIndex(hits, i)].transform.gameObject).name)
			{
			case "Button_Hint":
				acted = Action(100);
				break;
			case "Border_Hint":
				acted = Action(100);
				break;
			// A hit on an object named Coin returns the token without spending anything.
			case "Coin":
				acted = true;
				Destruct();
				break;
			case "Button_Menu":
			{
				acted = true;
				Button_Abort button_Abort = (Button_Abort)hits[Boo.Lang.Runtime.RuntimeServices.NormalizeArrayIndex(hits, i)].transform.gameObject.GetComponent("Button_Abort");
				button_Abort.ShowMenu();
				Destruct();
				break;
			}
			case "Button_Quest":
			{
				acted = true;
				Button_Help button_Help = (Button_Help)hits[Boo.Lang.Runtime.RuntimeServices.NormalizeArrayIndex(hits, i)].transform.gameObject.GetComponent("Button_Help");
				button_Help.OnMouseDown();
				Destruct();
				break;
			}
			// Empties the coin meter and sends TimeSetMax instead of filling a device.
			case "Border_TimeBack":
			{
				acted = true;
				string gameType = GlSingleton.I().GetString("GameType");
				Msg.Call("SetMinCharge", ChargeDevice.GetCoinEnergyID(gameType));
				Msg.Call("TimeSetMax");
				Destruct();
				break;
			}
			// The three borders map to slots 0 to 2 of the configured device list.
			case "Border_MDD01":
				energyID = GetMagicNum(0);
				acted = Action(energyID);
				break;
			case "Border_MDD02":
				energyID = GetMagicNum(1);
				acted = Action(energyID);
				break;
			case "Border_MDD03":
				energyID = GetMagicNum(2);
				acted = Action(energyID);
				break;
			}
		}
		if (!acted)
		{
			NoAction();
		}
	}

	public int GetMagicNum(int consnum)
	{
		// Returned unchanged when the slot's object has no ChargeDevice.
		int result = 8888;
		GameObject[] mds = (GlSingleton.I().Get("ConfigMatch3") as ConfigMatch3).mds;
		GameObject gameObject = mds[Boo.Lang.Runtime.RuntimeServices.NormalizeArrayIndex(mds, consnum)];
		ChargeDevice chargeDevice = (ChargeDevice)gameObject.GetComponent(typeof(ChargeDevice));
		if ((bool)chargeDevice)
		{
			result = chargeDevice.energyID;
		}
		return result;
	}

	public bool Action(int devnum)
	{
		bool result = false;
		// The coin is spent whenever GetChargeState reports false; a full device refuses it.
		if (!ChargeDevice.GetChargeState(devnum))
		{
			string gameType = GlSingleton.I().GetString("GameType");
			Msg.Call("SetMinCharge", ChargeDevice.GetCoinEnergyID(gameType));
			Msg.Call("SetMaxCharge", devnum);
			result = true;
			Destruct();
		}
		return result;
	}

	public void NoAction()
	{
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(base.gameObject, "NoSound");
	}

	public void Destruct()
	{
		// Both follow flags are cleared before the object is destroyed, and the picker is told to
		// unpick.
		ConsoleCoin.followCursor = false;
		followCursor = false;
		picker.UnpickCoin();
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void Main()
	{
	}
}
