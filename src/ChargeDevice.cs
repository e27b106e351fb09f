/*
 * Keeps a charge meter for one energyID, a float count from 0 to maxCount. It shows the level by
 * moving the renderer's texture offset between minOffs and maxOffs and by placing a particle line
 * at the fill height. It answers four bus messages, and each handler ignores IDs other than its
 * own. A static table maps each energyID to the first device that registered in Start. Only that
 * device writes its count to the player profile and answers the static queries. With timeCharge
 * set, the count rises by the elapsed seconds each frame.
 */
using System;
using System.Collections;
using Boo.Lang;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class ChargeDevice : MonoBehaviour
{
	/// <summary>
	/// Key for message filtering, for the static registry and for the profile's charge table.
	/// </summary>
	public int energyID;

	public float maxCount;

	/// <summary>
	/// Texture y offsets at empty and full; the range may fall, as the coin setup uses -0.35 to
	/// -0.67.
	/// </summary>
	public float minOffs;

	public float maxOffs;

	/// <summary>
	/// Added to the particle line's y position and to its width in SetLine.
	/// </summary>
	public float lineOffs;

	public float lineSizeOffs;

	public bool timeCharge;

	public bool noVisual;

	public bool noSound;

	public float count;

	/// <summary>
	/// count / maxCount, from 0 at empty to 1 at full.
	/// </summary>
	public float percent;

	public float texOffs;

	/// <summary>
	/// Half of the mesh's z extent, used as the circle radius when SetLine sizes the line.
	/// </summary>
	public float devSize;

	public GameObject partLine;

	public int devicesCount;

	/// <summary>
	/// Shared across all devices; it is created by the first Start, and Update reads it on every
	/// frame.
	/// </summary>
	public static Hashtable devices;

	/// <summary>
	/// Time of the last Update, so each frame adds only the time since the previous frame.
	/// </summary>
	private float oldTime;

	public ChargeDevice()
	{
		minOffs = 0f;
		maxOffs = 1f;
		lineOffs = 0f;
		lineSizeOffs = 0f;
		timeCharge = false;
		noVisual = false;
		noSound = false;
	}

	public void OnEnable()
	{
		Msg.AddListener("SetMinCharge", new MsgDelegate1(SetMinCharge));
		Msg.AddListener("SetMaxCharge", new MsgDelegate1(SetMaxCharge));
		Msg.AddListener("SetCountCharge", new MsgDelegate2(SetCountCharge));
		Msg.AddListener("AddCountCharge", new MsgDelegate2(AddCountCharge));
	}

	public void OnDisable()
	{
		Msg.RemoveListener("SetMinCharge", new MsgDelegate1(SetMinCharge));
		Msg.RemoveListener("SetMaxCharge", new MsgDelegate1(SetMaxCharge));
		Msg.RemoveListener("SetCountCharge", new MsgDelegate2(SetCountCharge));
		Msg.RemoveListener("AddCountCharge", new MsgDelegate2(AddCountCharge));
	}

	/// <summary>
	/// The registry entry is removed only if it points at this device, so another device with the
	/// same ID keeps its entry. Only the component is destroyed, not its GameObject.
	/// </summary>
	public void Destruct()
	{
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(devices[energyID], this))
		{
			devices.Remove(energyID);
		}
		MagicParticles magicParticles = (MagicParticles)base.gameObject.GetComponent("MagicParticles");
		if ((bool)magicParticles)
		{
			magicParticles.Destruct();
		}
		if ((bool)partLine)
		{
			UnityEngine.Object.Destroy(partLine);
		}
		UnityEngine.Object.Destroy(this);
	}

	public void Start()
	{
		if (devices == null)
		{
			devices = new Hashtable();
		}
		// Registration goes to the first device: a later device with the same ID is not stored and
		// never writes the profile.
		if (!devices.Contains(energyID))
		{
			devices.Add(energyID, this);
		}
		UnityScript.Lang.Array array = new UnityScript.Lang.Array();
		// The line is made only for visible devices that have none assigned. It is parented to the
		// device and sits 0.1 lower in z.
		if (!noVisual && !partLine)
		{
			partLine = (GameObject)UnityEngine.Object.Instantiate(GlSingleton.I().GetGO("ParticleLine"));
			partLine.transform.rotation = base.gameObject.transform.rotation;
			partLine.transform.position = base.gameObject.transform.position;
			float lineZ = partLine.transform.position.z - 0.1f;
			Vector3 linePos = partLine.transform.position;
			linePos.z = lineZ;
			partLine.transform.position = linePos;
			partLine.transform.parent = base.gameObject.transform;
			MeshFilter meshFilter = (MeshFilter)base.gameObject.GetComponent("MeshFilter");
			devSize = meshFilter.mesh.bounds.size.z * 0.5f;
			SetLine();
		}
		// Reset here so the first timed Update does not add all the time since the game started.
		oldTime = Time.time;
	}

	public void Update()
	{
		if (timeCharge)
		{
			float time = Time.time;
			if (count < maxCount)
			{
				float elapsed = time - oldTime;
				// Reaching or passing full goes through SetMax, so the max sound and effects fire:
				// with max 30, count 29.98 plus 0.03 elapsed calls SetMax. After that, count
				// equals maxCount and the outer check stops more updates.
				if (!(count + elapsed < maxCount))
				{
					SetMax();
				}
				else
				{
					SetCountNoSound(count + elapsed);
				}
			}
			oldTime = time;
		}
		devicesCount = devices.Count;
	}

	private bool CheckMe(int _energyID)
	{
		if (_energyID == energyID)
		{
			return true;
		}
		return false;
	}

	private void PlaySoundAdd()
	{
		if (!noSound)
		{
			(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(null, "MDChargeSound");
		}
	}

	private void PlaySoundMax()
	{
		if (!noSound)
		{
			(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(null, "MDMaxSound");
		}
	}

	private void SetOffs(float offset)
	{
		texOffs = offset;
		base.gameObject.renderer.material.mainTextureOffset = new Vector2(0f, texOffs);
		SetLine();
	}

	private void SetCountInProfile()
	{
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(devices[energyID], this) && GlSingleton.I().Cont("GameType"))
		{
			string gameType = GlSingleton.I().GetString("GameType");
			if (gameType != null && gameType != string.Empty)
			{
				GlSingleton.I().Player().SetChargeTable(gameType, energyID, count);
			}
		}
	}

	private float SetCountNoSound(float _count)
	{
		// Only the upper bound is clamped; a negative count passes through unchanged.
		count = _count;
		if (count > maxCount)
		{
			count = maxCount;
		}
		percent = count / maxCount;
		// With min -0.35, max -0.67 and percent 0.5, the offset is -0.51.
		float offset = (maxOffs - minOffs) * percent + minOffs;
		SetCountInProfile();
		if (!noVisual)
		{
			SetOffs(offset);
		}
		float result = default(float);
		return result;
	}

	private float SetCount(float _count)
	{
		SetCountNoSound(_count);
		// Setting zero is silent, so resets do not play the charge sound.
		if (_count != 0f)
		{
			PlaySoundAdd();
		}
		float result = default(float);
		return result;
	}

	/// <summary>
	/// Fills the meter and adds the particle component once if it is missing. It then plays the max
	/// sound and broadcasts SwingOn with this ID.
	/// </summary>
	private void SetMax()
	{
		SetCount(maxCount);
		if (!noVisual)
		{
			MagicParticles magicParticles = (MagicParticles)base.gameObject.GetComponent("MagicParticles");
			if (!magicParticles)
			{
				magicParticles = (MagicParticles)base.gameObject.AddComponent("MagicParticles");
			}
		}
		PlaySoundMax();
		if (!noVisual)
		{
			Msg.Call("SwingOn", energyID);
		}
	}

	private void SetMin()
	{
		SetCount(0f);
		if (!noVisual)
		{
			Msg.Call("SwingOff", energyID);
		}
	}

	private void SetLine()
	{
		if ((bool)partLine)
		{
			bool fallingRange = false;
			if (maxOffs < minOffs)
			{
				fallingRange = true;
			}
			if (fallingRange)
			{
				// The line shows only while texOffs lies strictly between the two ends, in either
				// direction, so it is hidden when the meter is empty or full.
				if (texOffs <= maxOffs || !(texOffs < minOffs))
				{
					partLine.particleEmitter.emit = false;
					return;
				}
			}
			else if (texOffs >= maxOffs || !(texOffs > minOffs))
			{
				partLine.particleEmitter.emit = false;
				return;
			}
			partLine.particleEmitter.emit = true;
			// Maps percent 0 to 1 onto a height from -devSize to devSize. chordWidth is the width
			// of a circle of radius devSize at that height: with devSize 1 and percent 0.75, the
			// height is 0.5 and the width is 2 * sqrt(0.75), about 1.73.
			float fillHeight = percent * 2 * devSize - devSize;
			float lineY = base.gameObject.transform.position.y + base.gameObject.transform.lossyScale.y * fillHeight + lineOffs;
			Vector3 linePos = partLine.transform.position;
			linePos.y = lineY;
			partLine.transform.position = linePos;
			float chordWidth = 2 * Mathf.Sqrt(devSize * devSize - fillHeight * fillHeight) + lineSizeOffs;
			Vector3 localScale = partLine.transform.localScale;
			localScale.x = chordWidth;
			partLine.transform.localScale = localScale;
		}
	}

	public static int GetCoinEnergyID(string gametype)
	{
		if (gametype == "Story")
		{
			return 200;
		}
		return 201;
	}

	public static bool GetChargeState(int energyID)
	{
		int @int = GlSingleton.I().GetInt("CurrentGamePlay");
		// Reports not charged when CurrentGamePlay is 0 and the gameMode flag is off; otherwise it
		// is true only when the registered device is full.
		if (@int == 0 && !GlSingleton.I().GetGA().gameMode)
		{
			return false;
		}
		if (devices == null || !devices.Contains(energyID))
		{
			return false;
		}
		ChargeDevice chargeDevice = (ChargeDevice)Boo.Lang.Runtime.RuntimeServices.Coerce(devices[energyID], typeof(ChargeDevice));
		if (chargeDevice.percent < 1f)
		{
			return false;
		}
		return true;
	}

	public static float GetChargeCount(int energyID)
	{
		if (devices == null || !devices.Contains(energyID))
		{
			return 0f;
		}
		ChargeDevice chargeDevice = (ChargeDevice)Boo.Lang.Runtime.RuntimeServices.Coerce(devices[energyID], typeof(ChargeDevice));
		return chargeDevice.count;
	}

	public IEnumerator SetCoinVisualCharge(string gametype)
	{
		energyID = GetCoinEnergyID(gametype);
		maxCount = 20f;
		minOffs = 0.35f * -1;
		maxOffs = 0.67f * -1;
		lineOffs = 0.01f;
		lineSizeOffs = 0.02f * -1;
		noSound = true;
		// Waits one frame after applying the settings, then restores the count stored in the
		// profile under the ID's string form.
		yield return null;
		float storedCount = 0f;
		System.Collections.Hashtable chargeTable = GlSingleton.I().Player().GetChargeTable(gametype);
		string key = energyID.ToString();
		if (chargeTable != null && chargeTable.Contains(key))
		{
			storedCount = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(chargeTable[key]);
		}
		Msg.Call("SetCountCharge", energyID, storedCount);
	}

	public IEnumerator SetCoinNonVisualCharge(string gametype)
	{
		energyID = GetCoinEnergyID(gametype);
		maxCount = 20f;
		noVisual = true;
		yield return null;
		Msg.Call("SetMinCharge", energyID);
	}

	public IEnumerator SetHintNonVisualCharge()
	{
		// A time-charged device that is reset to empty fills by one unit per second and is full
		// after 30 seconds.
		energyID = 100;
		maxCount = 30f;
		noVisual = true;
		timeCharge = true;
		yield return null;
		Msg.Call("SetMinCharge", energyID);
	}

	public void SetMaxCharge(object _energyID)
	{
		if (CheckMe(Boo.Lang.Runtime.RuntimeServices.UnboxInt32(_energyID)))
		{
			SetMax();
		}
	}

	public void SetMinCharge(object _energyID)
	{
		if (CheckMe(Boo.Lang.Runtime.RuntimeServices.UnboxInt32(_energyID)))
		{
			SetMin();
		}
	}

	public void SetCountCharge(object _energyID, object _setCount)
	{
		if (CheckMe(Boo.Lang.Runtime.RuntimeServices.UnboxInt32(_energyID)))
		{
			float setCount = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(_setCount);
			// Unlike AddCountCharge, this makes no sound and never calls SetMax, so SwingOn is not
			// sent even at full.
			SetCountNoSound(setCount);
		}
	}

	public void AddCountCharge(object _energyID, object _addCount)
	{
		if (CheckMe(Boo.Lang.Runtime.RuntimeServices.UnboxInt32(_energyID)))
		{
			float addCount = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(_addCount);
			// An add that reaches the cap goes through SetMax: count 18 plus 2 with max 20 fills
			// the meter.
			if (!(count + addCount < maxCount))
			{
				SetMax();
			}
			else
			{
				SetCount(count + addCount);
			}
		}
	}

	public void Main()
	{
	}
}
