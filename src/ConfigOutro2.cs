/*
 * Runs a timed outro sequence. When this object receives "InterfaceState" with state 1, it hides
 * the Outro root. It then goes through twelve characters from the "StumpPersons" global, in order.
 * Each one fades out inside hide particles, and a ray particle travels to the matching clock
 * digit, which then fades in. Once the twelfth digit sets persCompl, the clock and two logos
 * appear with particle outlines, the root animation plays with a tick sound, and fireworks loop at
 * random. A global "ForcedHide" sets iForcedHide, which each coroutine checks after its waits to
 * stop early. Start must run first to load the prefabs and find the Outro children by name.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ConfigOutro2 : MonoBehaviour
{
	public GameObject[] goClock = new GameObject[3];
	public GameObject[] goLogo = new GameObject[2];
	public GameObject[] timedigit = new GameObject[12];

	/// <summary>
	/// Each digit's local position, rotation and scale, recorded in Start before any animation
	/// runs.
	/// </summary>
	public Vector3[] timedigitpos = new Vector3[12];
	public Quaternion[] timedigitrot = new Quaternion[12];
	public Vector3[] timedigitscale = new Vector3[12];

	public GameObject particlesRayPrefab;
	public GameObject particlesHidePrefab;
	public GameObject particlesShowPrefab;
	public GameObject particlesFlashPrefab;
	public GameObject particlesFlashDPrefab;
	public GameObject outroRoot;

	public float timeShow = 0.8f;
	public float timeHide = 0.8f;
	public float timeRay = 1.2f;
	/// <summary>
	/// Set true only by CrossToDigit for index 11. DoAction polls it before starting the clock.
	/// </summary>
	public bool persCompl;


	public GameObject goDone;
	/// <summary>
	/// Starts true, so DoForcedHide does nothing until DoAction clears it. While the sequence runs
	/// the flag is false, and setting it true cancels the sequence.
	/// </summary>
	public bool iForcedHide = true;
	/// <summary>
	/// Indexed by character slot 0-11. CreatePrtRay and CreatePrtHide fill the slots, and
	/// DestroyRay empties them.
	/// </summary>
	public GameObject[] particlesRays = new GameObject[12];
	public GameObject[] particlesHides = new GameObject[12];

	public string[] listStartInterface = new string[] { "iOutro2Done" };

	public void OnEnable()
	{
		// InterfaceState is bound to this gameObject, while ForcedHide is registered without a
		// gameObject argument.
		Msg.AddListener(this.gameObject, "InterfaceState", InterfaceState);
		Msg.AddListener("ForcedHide", ForcedHide);
	}

	public void OnDisable()
	{
		Msg.RemoveListener(this.gameObject, "InterfaceState", InterfaceState);
		Msg.RemoveListener("ForcedHide", ForcedHide);
	}

	public void ForcedHide()
	{
		DoForcedHide();
	}

	public void DoForcedHide()
	{
		// This guard makes a repeated ForcedHide do nothing, and it also ignores one sent before
		// DoAction has cleared the flag.
		if (!iForcedHide)
		{
			iForcedHide = true;
			if (Stat.isLog) Debug.Log("ConfigOutro2 ForcedHide started");
			// One coroutine for each of the 12 slots, whether or not that slot's beam has started
			// yet.
			for (int i = 0; i < 12; i++) StartCoroutine(DestroyRay(i));
			StartCoroutine(DestroyGODone());
		}
	}

	public IEnumerator DestroyGODone()
	{
		if (goDone)
		{
			iTween.stop(goDone);
			// Waits one frame between stopping the tweens and destroying the object.
			yield return null;
			Destroy(goDone);
		}
		yield return null;
	}

	public IEnumerator DestroyRay(int i)
	{
		// Null checks are needed because slots for beams that have not reached that step are still
		// empty.
		if (particlesRays[i]) iTween.stop(particlesRays[i]);
		if (particlesHides[i]) iTween.stop(particlesHides[i]);
		yield return null;
		Destroy(particlesRays[i]);
		Destroy(particlesHides[i]);
		yield return null;
	}

	#region interface functions

	public void InterfaceState(object st)
	{
		foreach (string s in listStartInterface)
			Msg.Call("InterfaceEvent", "ConfigOutro2", s, st);

		// Unboxing with (int) throws if st is not a boxed int.
		EntryAutomat((int)st);
	}

	public void EntryAutomat(int st)
	{
		if (Stat.isLog) Debug.Log("ConfigOutro2 EntryAutomat started");
		// Only state 1 starts the sequence. Any other value only logs.
		if (st == 1) StartCoroutine(DoAction());
	}

	public IEnumerator DoAction()
	{
		StartCoroutine(ViewQuickObject(outroRoot, false));
		yield return new WaitForSeconds(0.6f);

		// The flag is cleared only after the 0.6s wait, so a ForcedHide during that wait is
		// ignored by the guard.
		iForcedHide = false;

		// The array must hold at least 12 characters, one for each of indices 0-11.
		GameObject[] persons = (GameObject[])GlSingleton.I().Get("StumpPersons");
		persCompl = false;

		// Beams start 0.5s apart and overlap. The last starts at 5.5s and sets persCompl about 1.5
		// + 0.6 + 0.5 + 0.8 seconds later, near 8.9s.
		for (int i = 0; i < 12; i++)
		{
			StartCoroutine(Beem(i, persons[i]));
			yield return new WaitForSeconds(0.5f);
			if (iForcedHide) break;
		}
		while (!persCompl && !iForcedHide)
		{
			yield return new WaitForSeconds(0.1f);
		}

		if (iForcedHide) yield break;

		StartCoroutine(ClockAnimate());
		yield return null;

	}

	public IEnumerator ClockAnimate()
	{
		StartCoroutine(ShowWithParticles(goClock[0]));
		// Clock parts 1 and 2 fade in directly, while part 0 gets the particle outline.
		iTween.fadeTo(goClock[1], new Hashtable { { "alpha", 1f }, { "time", 1.5f } });
		iTween.fadeTo(goClock[2], new Hashtable { { "alpha", 1f }, { "time", 1.5f } });
		yield return new WaitForSeconds(1.5f);

		if (iForcedHide) yield break;
		StartCoroutine(ShowWithParticles(goLogo[0]));
		yield return new WaitForSeconds(1.5f);

		if (iForcedHide) yield break;
		StartCoroutine(ShowWithParticles(goLogo[1]));
		yield return new WaitForSeconds(1.5f);

		if (iForcedHide) yield break;
		foreach (AnimationState a in outroRoot.animation)
		{
			// Slows every clip to 0.28 of its normal speed.
			a.speed = 1.4f * 0.2f;
		}
		outroRoot.animation.Play();
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(outroRoot, "ClockTickSound");

		// This wait does not return on ForcedHide. It only ends early, and the fireworks, fade-out
		// and ShowTips still run. FireParticles then exits at once because iForcedHide is true.
		while (outroRoot.animation.isPlaying && !iForcedHide)
		{
			yield return new WaitForSeconds(0.1f);
		}
		StartCoroutine(FireParticles());
		iTween.fadeTo(outroRoot, new Hashtable { { "alpha", 0f }, { "time", 1.5f } });

		Msg.Call("ShowTips", 123);
		yield return null;
	}


	#region FireWork
	public IEnumerator FireParticles()
	{
		// Fireworks go under one parent at local z -20, so destroying the parent removes them all
		// together.
		GameObject rootFlash = new GameObject();
		rootFlash.name = "FlashRoot";
		rootFlash.transform.parent = outroRoot.transform;
		rootFlash.transform.localPosition = new Vector3(0, 0, -20);
		GameObject goFirework = null;
		while (!iForcedHide)
		{
			// The Vector2 from insideUnitCircle becomes a Vector3 with z 0, giving a random point
			// within radius 2.
			Vector3 animRandomPos = Random.insideUnitCircle * 2;
			goFirework = (GameObject)Instantiate(particlesFlashPrefab);
			goFirework.transform.parent = rootFlash.transform;
			goFirework.transform.localPosition = animRandomPos;
			RndParticlesColor(goFirework);
			// The integer Range excludes its upper bound, so the value is 1 or 2, giving
			// "Firework01Sound" or "Firework02Sound".
			int sound = Random.Range(1, 3);
			(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(goFirework, "Firework0" + sound + "Sound");
			yield return new WaitForSeconds(Random.Range(0.3f, 0.7f));
		}

		Destroy(rootFlash);
		yield return null;
	}

	public void ParticlesEnable(GameObject obj, bool state)
	{
		foreach (ParticleEmitter p in obj.GetComponentsInChildren(typeof(ParticleEmitter)))
		{
			p.emit = state;
		}
	}


	public void RndParticlesColor(GameObject obj)
	{
		Color c = new Color();
		// Gives 1 to 3, so one of the three cases always sets c.
		switch (Random.Range(1, 4))
		{
			case 1:
				c = Color.white;
				break;
			case 2:
				c = Color.yellow;
				break;
			case 3:
				c = Color.cyan;
				break;

		}
		// Keeps the existing alpha of the material's _TintColor and changes only the hue. The
		// prefab's material must have that property.
		c.a = obj.renderer.material.GetColor("_TintColor").a;
		obj.renderer.material.SetColor("_TintColor", c);
	}

	#endregion

	public void InitAlpha(GameObject obj, float alpha)
	{
		Color c = obj.renderer.material.color;
		c.a = alpha;
		obj.renderer.material.color = c;
	}

	public IEnumerator ShowWithParticles(GameObject go)
	{
		// The outline particles take the object's world position, rotation, parent and scale, and
		// its shared mesh, so they trace its shape.
		GameObject particlesCircle = (GameObject)Instantiate(particlesShowPrefab, go.transform.position, go.transform.rotation);
		particlesCircle.transform.parent = go.transform.parent;
		particlesCircle.transform.localScale = go.transform.localScale;
		MeshFilter mfpar = (MeshFilter)particlesCircle.GetComponent("MeshFilter");
		MeshFilter mfobj = (MeshFilter)go.GetComponent("MeshFilter");
		mfpar.mesh = mfobj.sharedMesh;

		// Shifts the outline +1 on local z, away from the object it outlines.
		float newzpos = particlesCircle.transform.localPosition.z + 1;
		Vector3 newpos = particlesCircle.transform.localPosition;
		newpos.z = newzpos;
		particlesCircle.transform.localPosition = newpos;
		ParticlesEnable(particlesCircle, true);

		yield return new WaitForSeconds(0.3f);

		if (iForcedHide) { Destroy(particlesCircle); yield break; }

		// The object is activated and its alpha set to 0 before the fade, so it rises from
		// transparent.
		go.active = true;
		InitAlpha(go, 0);
		iTween.fadeTo(go, new Hashtable { { "alpha", 1f }, { "time", 1.5f } });
		yield return new WaitForSeconds(1f);

		if (iForcedHide) { Destroy(particlesCircle); yield break; }

		ParticlesEnable(particlesCircle, false);
		// The delay lets particles already emitted die out before removal.
		Destroy(particlesCircle, 1.5f);

		yield return null;
	}

	public IEnumerator Beem(int i, GameObject pers)
	{
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(pers, "PersAppearanceSound");
		StartCoroutine(CreatePrtHide(i, pers));

		yield return new WaitForSeconds(1.5f);

		if (iForcedHide) yield break;

		// Subtracting (0, -1.6, 0.5) adds 1.6 on y and -0.5 on z. A character at (2, 0, 0) gives a
		// ray starting at (2, 1.6, -0.5).
		Vector3 pos = pers.transform.position - new Vector3(0, 1.6f * -1, 0.5f);
		CreatePrtRay(i, pos);

		if (iForcedHide) yield break;

		Vector3 digpos = timedigit[i].transform.position - new Vector3(0, 0, 0.5f);
		// BeemPrtRay returns after half of timeRay (0.6s by default). The ray is still moving when
		// the wait ends.
		yield return StartCoroutine(BeemPrtRay(i, digpos));

		if (iForcedHide) yield break;

		yield return new WaitForSeconds(0.5f);

		// Clears this index's "Story" entry in the player's stump table.
		GlSingleton.I().Player().SetStumpTable("Story", i, false);

		if (iForcedHide) yield break;

		StartCoroutine(CrossToDigit(i, digpos));
		yield return null;

	}

	public  IEnumerator CreatePrtHide(int i, GameObject pers)
	{
		// Places the hide particles 1.6 below the character and 0.5 toward -z.
		Vector3 pos = pers.transform.position + new Vector3(0, 1.6f * -1, 0.5f * -1);

		particlesHides[i] = (GameObject)Instantiate(particlesHidePrefab, pos, Quaternion.identity);
		particlesHides[i].transform.parent = pers.transform;
		// Stops existing fades and waits a frame before emitting. The fade-out below runs even if
		// a ForcedHide comes first.
		iTween.stopType(pers, "fade");
		yield return null;
		particlesHides[i].particleEmitter.emit = true;

		yield return new WaitForSeconds(1.5f);

		iTween.fadeTo(pers, new Hashtable { { "alpha", 0f }, { "time", 1f } });

		if (iForcedHide) yield break;
		particlesHides[i].particleEmitter.emit = false;
		// The 3s delay lets the remaining particles fade out.
		Destroy(particlesHides[i], 3f);
		yield return null;
	}

	public void CreatePrtRay(int i, Vector3 pos)
	{
		particlesRays[i] = (GameObject)Instantiate(particlesRayPrefab, pos, Quaternion.identity);
		particlesRays[i].transform.parent = outroRoot.transform;
		particlesRays[i].particleEmitter.emit = true;
	}

	public IEnumerator BeemPrtRay(int i, Vector3 pos)
	{
		// Stops any tween on the newly made ray before it is given a moveTo.
		iTween.stop(particlesRays[i]);
		yield return null;

		if (iForcedHide) yield break;
		iTween.moveTo(particlesRays[i], new Hashtable { { "time", timeRay }, { "isLocal", false }, { "position", pos } });
		yield return new WaitForSeconds(timeRay * 0.5f);

		yield return null;
	}

	public IEnumerator CrossToDigit(int i, Vector3 digpos)
	{
		particlesRays[i].particleEmitter.emit = false;
		StartCoroutine(ViewObject(timedigit[i], true));
		GameObject flash = (GameObject)Instantiate(particlesFlashDPrefab, digpos, Quaternion.identity);
		flash.transform.parent = outroRoot.transform;
		flash.particleEmitter.emit = true;
		// Only the last digit waits out its fade and signals DoAction that all twelve are done.
		if (i == 11)
		{
			yield return new WaitForSeconds(timeShow);
			persCompl = true;
		}
		yield return null;
	}

	public void Start()
	{
		// Registers this object with Interface under "iStateOutro2".
		Interface.Add(this.gameObject, "iStateOutro2");
		particlesRayPrefab = (GameObject)Resources.Load("Effect/TrailParticles6_prefab");
		particlesHidePrefab = (GameObject)Resources.Load("Effect/MagicAppear17_prefab");
		particlesShowPrefab = (GameObject)Resources.Load("Effect/MagicAppear11_prefab");
		particlesFlashPrefab = (GameObject)Resources.Load("Effect/FlashParticles4_prefab");
		particlesFlashDPrefab = (GameObject)Resources.Load("Effect/FlashParticles5_prefab");
		// Outro is found as a child of this object. The clock, digits and logos are found by
		// global path, so they must exist when Start runs.
		outroRoot = this.gameObject.transform.Find("Outro").gameObject;
		goClock[0] = GameObject.Find("Outro/Clock00");
		goClock[1] = GameObject.Find("Outro/Clock01");
		goClock[2] = GameObject.Find("Outro/Clock02");
		string num = null;
		for (int i = 0; i < 12; i++)
		{
			// Two-digit format: i = 0 gives "01", and i = 11 gives "12".
			num = (i + 1).ToString("D2");
			timedigit[i] = GameObject.Find("Outro/Digit" + num);
			timedigitpos[i] = timedigit[i].transform.localPosition;
			timedigitrot[i] = timedigit[i].transform.localRotation;
			timedigitscale[i] = timedigit[i].transform.localScale;
		}
		goLogo[0] = GameObject.Find("Outro/Logo01");
		goLogo[1] = GameObject.Find("Outro/Logo02");
	}

	public IEnumerator ViewObject(GameObject go, bool st)
	{
		MeshRenderer meshr = null;
		// Showing enables the renderer and then fades it in. Hiding fades it out over timeHide and
		// only then disables the renderer.
		if (st)
		{
			iTween.stopType(go, "fade");
			yield return null;

			meshr = (MeshRenderer)go.GetComponent(typeof(MeshRenderer));
			if (meshr) meshr.enabled = true;
			iTween.fadeTo(go, new Hashtable { { "time", timeShow }, { "alpha", 1f } });
		}
		else
		{
			iTween.stopType(go, "fade");
			yield return null;

			iTween.fadeTo(go, new Hashtable { { "time", timeHide }, { "alpha", 0f } });
			yield return new WaitForSeconds(timeHide);

			meshr = (MeshRenderer)go.GetComponent(typeof(MeshRenderer));
			if (meshr) meshr.enabled = false;

		}
		yield return null;
	}

	public IEnumerator ViewQuickObject(GameObject go, bool st)
	{
		MeshRenderer meshr = null;
		// Same as ViewObject, but with a 0.01s fade. When hiding, it disables the renderer first.
		if (st)
		{
			iTween.stopType(go, "fade");
			yield return null;

			meshr = (MeshRenderer)go.GetComponent(typeof(MeshRenderer));
			if (meshr) meshr.enabled = true;
			iTween.fadeTo(go, new Hashtable { { "time", 0.01f }, { "alpha", 1f } });
		}
		else
		{
			meshr = (MeshRenderer)go.GetComponent(typeof(MeshRenderer));
			if (meshr) meshr.enabled = false;
			iTween.stopType(go, "fade");
			yield return null;

			iTween.fadeTo(go, new Hashtable { { "time", 0.01f }, { "alpha", 0f } });

		}
		yield return null;
	}
	#endregion

	public void Main()
	{

	}

}
