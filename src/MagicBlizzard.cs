/*
 * Runs a blizzard power-up: it shrinks the device in place, then for magicTime seconds launches
 * ice pieces diagonally from above at random cells around where it was dropped. Start caches the
 * layers and prefab and starts DoMagic, which spawns pieces and starts a FlyToPoint coroutine for
 * each. Each FlyToPoint explodes the cell it lands on and then removes its piece from iceList.
 * DestroyNow waits for the sound fade and for iceList to empty before turning game mode back on,
 * showing story tips and handing teardown to magicAction.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class MagicBlizzard : MonoBehaviour
{
	public float magicTime = 4.0f;
	public string enableSound = "MD1EnableSound";
	public string shotSound = "MD1ShotSound";
	public MagicAction magicAction;
	public Vector3 startpos;
	public float launchTime = 0.2f;
	public float yoffset = 7.0f;
	/// <summary>
	/// Ice pieces still in flight; DestroyNow waits until this is empty.
	/// </summary>
	private UnityScript.Lang.Array iceList = new UnityScript.Lang.Array();
	private GameObject icePrefab;
	private LayerPieces layerPieces;
	private LayerBorders layerBorders;
	private float xoffset;
	public bool infade = false;

	public IEnumerator Start()
	{
		magicAction.followCursor = false;
		startpos = gameObject.transform.position;
		
		layerPieces = (LayerPieces)GlSingleton.I().GetGA().GetLayer("Pieces");
		
		layerBorders = (LayerBorders)GlSingleton.I().GetGA().GetLayer("Borders");
		iTween.scaleTo(gameObject, new Hash
		{
			{
				"time",
				0.5f
			},
			{
				"scale",
				new Vector3(0.05f, 0.05f, 0.05f)
			},
			{
				"transition",
				"linear"
			}
		});
		PlayEnableSound();
		// Must be loaded before DoMagic starts, because the coroutine runs up to its first yield
		// at once and instantiates the prefab then; startpos must likewise already be set.
		icePrefab = (GameObject)Resources.Load("Element/MD1_Ice_prefab");
		StartCoroutine_Auto(DoMagic());
		yield return new WaitForSeconds(0.5f);
		
		// After the 0.5 s shrink, the device is moved to z = -1.
		Vector3 position = gameObject.transform.position;
		position.z = -1;
		gameObject.transform.position = position;
		yield break;
	}

	public void PlayEnableSound()
	{
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(null, enableSound);
	}

	public void RotateToPoint(GameObject go, Vector2 pos)
	{
		Vector2 pos1 = go.transform.position;
		float difx = Mathf.Abs(pos.y - go.transform.position.y);
		float dist = Vector2.Distance(pos1, pos);
		// Acos of the vertical share of the distance gives the tilt from vertical in degrees, e.g.
		// a piece 3 right and 4 above gives acos(4/5) ≈ 36.87. Only magnitudes are used, so the
		// rotation is clockwise whichever side the target is on.
		float rz = Mathf.Acos(difx / dist) * 57.29578f;
		go.transform.Rotate(0.0f, 0.0f, rz * -1);
	}

	public IEnumerator FlyToPoint(GameObject go, Vector2 pos, float tm)
	{
		iTween.moveTo(go, new Hash
		{
			{
				"time",
				tm
			},
			{
				"position",
				new Vector3(pos.x, pos.y, go.transform.localPosition.z)
			},
			{
				"transition",
				"linear"
			}
		});
		yield return new WaitForSeconds(tm);
		
		// The landing point is converted into the anchor's local space so the pieces layer can map
		// it to a cell.
		Vector3 _anchorVect = layerPieces.elAnchor.transform.InverseTransformPoint(go.transform.position);
		Vector2 cr = layerPieces.GetCRObject(_anchorVect);
		GlSingleton.I().GetGA().ExplodeElements(cr);
		ParticleEmitter _pe = (ParticleEmitter)go.GetComponentInChildren(typeof(ParticleEmitter));
		_pe.emit = false;
		_pe.ClearParticles();
		
		float scaleY = go.transform.localScale.y * 0.5f;
		Vector3 scale = go.transform.localScale;
		scale.y = scaleY;
		go.transform.localScale = scale;
		Element el = (Element)layerBorders.GetElement(cr, string.Empty);
		
		// Landing on a border element whose elweight is not -1 duplicates the ice and plays the
		// shot sound; otherwise the piece just shrinks away.
		if (el != null && el.elweight != -1)
		{
			Exploder _activeIceObject = (Exploder)RuntimeServices.Coerce(GlSingleton.I().Get("Exploder"), typeof(Exploder));
			_activeIceObject.DuplicationCross(go, icePrefab);
			go.AddComponent("AudioSource");
			SoundManager _activeSM = (SoundManager)RuntimeServices.Coerce(GlSingleton.I().Get("MagicDeviceSoundManager"), typeof(SoundManager));
			_activeSM.PlaySound(gameObject, GlSingleton.I().GetSE(shotSound));
			yield return new WaitForSeconds(GlSingleton.I().GetSE(shotSound).snd.length);
		}
		else
		{
			go.AddComponent("Shrinker");
		}
		// This must stay the last step; DestroyNow polls iceList and would wait forever for a
		// piece that was never removed.
		iceList.Remove(go);
		yield break;
	}

	public IEnumerator DoMagic()
	{
		Msg.Call("GameModeOff");
		float finish_tm = Time.time + magicTime;
		GameObject _go = null;
		Vector2 pos = default(Vector2);
		float tm = default(float);
		while (finish_tm > Time.time)
		{
			_go = (GameObject)Object.Instantiate(icePrefab);
			iceList.Add(_go);
			// Each target is a random point within 3 element sizes of the drop point.
			pos = (Vector2)(startpos + (Vector3)(Random.insideUnitCircle * 3 * layerPieces.elSize));
			
			float posZ = startpos.z - 2.0f;
			Vector3 positionZ = _go.transform.position;
			positionZ.z = posZ;
			_go.transform.position = positionZ;
			
			float posY = yoffset + pos.y - startpos.y;
			Vector3 positionY = _go.transform.position;
			positionY.y = posY;
			_go.transform.position = positionY;
			// Shifts the spawn sideways so the flight comes in at 60 degrees, e.g. yoffset 7 and
			// startpos.y 1 give 6 / tan 60° ≈ 3.46.
			xoffset = (yoffset - startpos.y) / Mathf.Tan(60 * 0.017453292f);
			
			float posX = xoffset + pos.x;
			Vector3 positionX = _go.transform.position;
			positionX.x = posX;
			_go.transform.position = positionX;
			// Flight time grows with distance, so pieces move at a constant 1 / launchTime units
			// per second (5 with the default 0.2).
			tm = launchTime * Vector3.Distance(_go.transform.position, new Vector3(pos.x, pos.y, _go.transform.position.z));
			RotateToPoint(_go, pos);
			StartCoroutine_Auto(FlyToPoint(_go, pos, tm));
			yield return new WaitForSeconds(Random.Range(0.02f, 0.06f));
		}
		StartCoroutine_Auto(DestroyNow());
		yield break;
	}

	public IEnumerator FadeOut(AudioSource asr)
	{
		if (!infade)
		{
			infade = true;
			// The fade is linear over one second: each frame subtracts the starting volume times
			// the frame's elapsed time, e.g. 0.8 × 0.1 s = 0.08. infade stops a second fade from
			// overlapping a running one.
			float startVolume = asr.volume * -1;
			float fadeTime = default(float);
			float cur = Time.time;
			float end = cur + 1.0f;
			float start = cur;
			while (cur < end)
			{
				fadeTime = cur - start;
				start = cur;
				
				if (!asr)
				{
					yield break;
				}
				asr.volume += startVolume * fadeTime / 1.0f;
				yield return null;
				cur = Time.time;
			}
			asr.volume = 0.0f;
			infade = false;
		}
		yield break;
	}

	public IEnumerator DestroyNow()
	{
		yield return StartCoroutine_Auto(FadeOut(magicAction.audio));
		// Polls every 0.03 s until every in-flight piece has finished its FlyToPoint.
		while (iceList.Count != 0)
		{
			yield return new WaitForSeconds(0.03f);
		}
		Msg.Call("GameModeOn");
		
		if (GlSingleton.I().GetString("GameType") == "Story")
		{
			int levelNumber = GlSingleton.I().GetInt("LevelNumber");
			
			switch (levelNumber)
			{
			case 3:
			{
				// Each tip is shown once per stored flag, on story levels 3 and 12 only.
				if (!GlSingleton.I().Cont("BlizzardTips") || !GlSingleton.I().GetBoolean("BlizzardTips"))
				{
					GlSingleton.I().ReReg("BlizzardTips", true);
					Msg.Call("ShowTips", 8);
				}
				break;
			}
			case 12:
			{
				if (!GlSingleton.I().Cont("BlizzardTips2") || !GlSingleton.I().GetBoolean("BlizzardTips2"))
				{
					GlSingleton.I().ReReg("BlizzardTips2", true);
					Msg.Call("ShowTips", 120);
				}
				break;
			}
			}
		}
		// Started on magicAction, so the teardown coroutine runs on that component, not on this
		// one.
		magicAction.StartCoroutine_Auto(magicAction.DestroyDevice());
		yield break;
	}

	public void Main()
	{
	}
}
