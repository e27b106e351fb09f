/*
 * UI components for volume sliders and menu buttons that react to Unity mouse events. Each slider
 * is split into a plane component, which jumps the slider on a click, and a drive component, which
 * follows a drag. Both map the clamped pointer x across a track to a 0..1 level stored through
 * GlSingleton.SetConfig under "SndEffect" or "SndMusic", and move the slider objects to that x.
 * Drive components wait in Start until GlSingleton holds "Config", and an "InterfaceState" of 0
 * ends a drag through OnMouseUp.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;

/// <summary>
/// Drag handle for the sound-effect level; while held it loops a test sound on diam at the current
/// level, and release stops it.
/// </summary>
[Serializable]
public class Button_SndEffectDrive : MonoBehaviour
{
	public GameObject diam;
	public GameObject plane;
	public SoundElement birdes;
	/// <summary>
	/// Set by a press or drag made while the interface is active; OnMouseUp does its work only when
	/// this is set.
	/// </summary>
	public bool iControl = false;
	
	public void OnEnable()
	{
		// Bound to this game object, so only InterfaceState messages aimed at it arrive here.
		Msg.AddListener(gameObject, "InterfaceState", new MsgDelegate1(InterfaceState));
	}
	
	public void OnDisable()
	{
		Msg.RemoveListener(gameObject, "InterfaceState", new MsgDelegate1(InterfaceState));
	}
	
	/// <summary>
	/// Only state 0 is handled; it runs the normal release path, so a drag cut off this way still
	/// stops the looping sound and clears iControl.
	/// </summary>
	public void InterfaceState(object st)
	{
		// UnboxInt32 expects st to be a boxed int; other states fall through and do nothing.
		switch (RuntimeServices.UnboxInt32(st))
		{
			case 0:
				OnMouseUp();
				break;
		}
	}
	
	/// <summary>
	/// Runs as a coroutine that polls every 0.1 s until GlSingleton contains "Config", because
	/// GetSE and GetConfigFloat are read after the loop.
	/// </summary>
	public IEnumerator Start()
	{
		while (!GlSingleton.I().Cont("Config"))
		{
			yield return new WaitForSeconds(0.1f);
		}
		GlSingleton singleton = GlSingleton.I();
		birdes = singleton.GetSE("SoundTestSound");
		// Ensures diam has an AudioSource before the diam.audio accessor is used below; without
		// one that accessor returns null.
		AudioSource audioSource = (AudioSource)diam.GetComponent("AudioSource");
		if (audioSource == null)
		{
			audioSource = (AudioSource)diam.AddComponent("AudioSource");
		}
		diam.audio.playOnAwake = false;
		diam.audio.rolloffFactor = birdes.rolloff;
		diam.audio.clip = birdes.snd;
		// Volume is the sound's ratio scaled by the stored level, e.g. ratio 0.8 at level 0.5
		// gives 0.4.
		diam.audio.volume = birdes.ratio * GlSingleton.I().GetConfigFloat("SndEffect");
		// A collider on this object is what makes Unity send it the OnMouse callbacks.
		MeshCollider meshCollider = (MeshCollider)this.gameObject.GetComponent("MeshCollider");
		if (meshCollider == null)
		{
			meshCollider = (MeshCollider)this.gameObject.AddComponent("MeshCollider");
		}
	}
	
	public void OnMouseDown()
	{
		if (Interface.CheckActive(gameObject))
		{
			// Looping keeps the test sound audible for the whole drag until OnMouseUp stops it.
			diam.audio.loop = true;
			diam.audio.Play();
			iControl = true;
		}
	}
	
	public void OnMouseDrag()
	{
		if (Interface.CheckActive(gameObject))
		{
			GlSingleton singleton = GlSingleton.I();
			Vector3 mousePos = Input.mousePosition;
			Vector3 worldPos = ((Camera)singleton.Get("Camera")).ScreenToWorldPoint(mousePos);
			// The usable track is the plane's world x-scale minus 0.5, centred on the plane; e.g.
			// scale 4 at x = 10 gives width 3.5 and range 8.25..11.75.
			float width = plane.transform.lossyScale.x - .5f;
			float minX = plane.transform.position.x - (width * .5f);
			float maxX = plane.transform.position.x + (width * .5f);
			if (worldPos.x < minX)
			{
				worldPos.x = minX;
			}
			if (worldPos.x > maxX)
			{
				worldPos.x = maxX;
			}
			Vector3 ownPosition = transform.position;
			ownPosition.x = worldPos.x;
			transform.position = ownPosition;
			Vector3 diamPosition = diam.transform.position;
			diamPosition.x = worldPos.x;
			diam.transform.position = diamPosition;
			// With the range above, x = 10 stores (10 - 8.25) / 3.5 = 0.5; the clamp keeps the
			// result within 0..1 while width is positive.
			singleton.SetConfig("SndEffect", (worldPos.x - minX) / width);
			// Applied on every drag frame so the looping test sound follows the level live.
			diam.audio.volume = birdes.ratio * GlSingleton.I().GetConfigFloat("SndEffect");
			iControl = true;
		}
	}
	
	public void OnMouseUp()
	{
		if (iControl)
		{
			// Cleared first so a second call, from a real mouse-up and an InterfaceState 0
			// together, does nothing more.
			iControl = false;
			diam.audio.Stop();
			diam.audio.loop = false;
			((SoundUtils)GlSingleton.I().Get("SoundUtils")).PlaySound(gameObject, "ButtonClickSound");
			if (Stat.isLog)
			{
				Debug.Log(RuntimeServices.op_Addition("SndEffect set to ", GlSingleton.I().GetConfigFloat("SndEffect")));
			}
		}
	}
}

/// <summary>
/// Click target for the sound-effect track: moves diam and bord to the clamped pointer x and stores
/// the level at once, with no test sound.
/// </summary>
[Serializable]
public class Button_SndEffectPlane : MonoBehaviour
{
	public GameObject diam;
	public GameObject bord;
	
	public void OnMouseDown()
	{
		if (Interface.CheckActive(gameObject))
		{
			GlSingleton singleton = GlSingleton.I();
			Vector3 mousePos = Input.mousePosition;
			Vector3 worldPos = ((Camera)singleton.Get("Camera")).ScreenToWorldPoint(mousePos);
			// Same range rule as the drive, but measured on this object's own scale and position,
			// since this object is the track.
			float width = transform.lossyScale.x - .5f;
			float minX = transform.position.x - (width * .5f);
			float maxX = transform.position.x + (width * .5f);
			if (worldPos.x < minX)
			{
				worldPos.x = minX;
			}
			if (worldPos.x > maxX)
			{
				worldPos.x = maxX;
			}
			Vector3 diamPosition = diam.transform.position;
			diamPosition.x = worldPos.x;
			diam.transform.position = diamPosition;
			Vector3 bordPosition = bord.transform.position;
			bordPosition.x = worldPos.x;
			bord.transform.position = bordPosition;
			singleton.SetConfig("SndEffect", (worldPos.x - minX) / width);
			((SoundUtils)GlSingleton.I().Get("SoundUtils")).PlaySound(gameObject, "ButtonClickSound");
			if (Stat.isLog)
			{
				Debug.Log(RuntimeServices.op_Addition("SndEffect set to ", GlSingleton.I().GetConfigFloat("SndEffect")));
			}
		}
	}
}

/// <summary>
/// Drag handle for the music level; unlike the effect drive it plays no test sound and applies the
/// level at once through SetMusicVolume.
/// </summary>
[Serializable]
public class Button_SndMusicDrive : MonoBehaviour
{
	public GameObject plane;
	public GameObject diam;
	public bool iControl = false;
	
	public void OnEnable()
	{
		Msg.AddListener(gameObject, "InterfaceState", new MsgDelegate1(InterfaceState));
	}
	
	public void OnDisable()
	{
		Msg.RemoveListener(gameObject, "InterfaceState", new MsgDelegate1(InterfaceState));
	}
	
	public void InterfaceState(object st)
	{
		switch (RuntimeServices.UnboxInt32(st))
		{
			case 0:
				OnMouseUp();
				break;
		}
	}
	
	/// <summary>
	/// Waits for "Config" like the effect drive, then makes sure this object has an AudioSource
	/// with playOnAwake off and a MeshCollider for mouse events.
	/// </summary>
	public IEnumerator Start()
	{
		while (!GlSingleton.I().Cont("Config"))
		{
			yield return new WaitForSeconds(0.1f);
		}
		AudioSource audioSource = (AudioSource)gameObject.GetComponent("AudioSource");
		if (audioSource == null)
		{
			audioSource = (AudioSource)gameObject.AddComponent("AudioSource");
		}
		gameObject.audio.playOnAwake = false;
		MeshCollider meshCollider = (MeshCollider)gameObject.GetComponent("MeshCollider");
		if (meshCollider == null)
		{
			meshCollider = (MeshCollider)gameObject.AddComponent("MeshCollider");
		}
	}
	
	public void OnMouseDrag()
	{
		if (Interface.CheckActive(gameObject))
		{
			GlSingleton singleton = GlSingleton.I();
			Vector3 mousePos = Input.mousePosition;
			Vector3 worldPos = ((Camera)singleton.Get("Camera")).ScreenToWorldPoint(mousePos);
			float width = plane.transform.lossyScale.x - .5f;
			float minX = plane.transform.position.x - (width * .5f);
			float maxX = plane.transform.position.x + (width * .5f);
			if (worldPos.x < minX)
			{
				worldPos.x = minX;
			}
			if (worldPos.x > maxX)
			{
				worldPos.x = maxX;
			}
			// Computed once so the live music volume and the stored "SndMusic" value always match.
			float volume = (worldPos.x - minX) / width;
			Vector3 ownPosition = transform.position;
			ownPosition.x = worldPos.x;
			transform.position = ownPosition;
			Vector3 diamPosition = diam.transform.position;
			diamPosition.x = worldPos.x;
			diam.transform.position = diamPosition;
			singleton.SetMusicVolume(volume);
			singleton.SetConfig("SndMusic", volume);
			iControl = true;
		}
	}
	
	public void OnMouseUp()
	{
		if (iControl)
		{
			iControl = false;
			((SoundUtils)GlSingleton.I().Get("SoundUtils")).PlaySound(gameObject, "ButtonClickSound");
			if (Stat.isLog)
			{
				Debug.Log(RuntimeServices.op_Addition("SndMusic set to ", GlSingleton.I().GetConfigFloat("SndMusic")));
			}
		}
	}
}

/// <summary>
/// Click counterpart of the music drive: jumps diam and bord to the pointer and applies and stores
/// the level in one step.
/// </summary>
[Serializable]
public class Button_SndMusicPlane : MonoBehaviour
{
	public GameObject diam;
	public GameObject bord;
	
	public void OnMouseDown()
	{
		if (Interface.CheckActive(gameObject))
		{
			GlSingleton singleton = GlSingleton.I();
			Vector3 mousePos = Input.mousePosition;
			Vector3 worldPos = ((Camera)singleton.Get("Camera")).ScreenToWorldPoint(mousePos);
			float width = transform.lossyScale.x - .5f;
			float minX = transform.position.x - (width * .5f);
			float maxX = transform.position.x + (width * .5f);
			if (worldPos.x < minX)
			{
				worldPos.x = minX;
			}
			if (worldPos.x > maxX)
			{
				worldPos.x = maxX;
			}
			float volume = (worldPos.x - minX) / width;
			Vector3 diamPosition = diam.transform.position;
			diamPosition.x = worldPos.x;
			diam.transform.position = diamPosition;
			Vector3 bordPosition = bord.transform.position;
			bordPosition.x = worldPos.x;
			bord.transform.position = bordPosition;
			singleton.SetMusicVolume(volume);
			singleton.SetConfig("SndMusic", volume);
			((SoundUtils)GlSingleton.I().Get("SoundUtils")).PlaySound(gameObject, "ButtonClickSound");
			if (Stat.isLog)
			{
				Debug.Log(RuntimeServices.op_Addition("SndMusic set to ", GlSingleton.I().GetConfigFloat("SndMusic")));
			}
		}
	}
}

/// <summary>
/// Menu button with hover effects. Entering swaps the four stump emitters for the two light
/// emitters and fades slight in, and leaving reverses this. A click fades everything out and calls
/// "ShowStump".
/// </summary>
[Serializable]
public class Button_Stump : MonoBehaviour
{
	/// <summary>
	/// Start replaces this with a new four-element array, so any assigned value is discarded; every
	/// loop here assumes exactly four entries.
	/// </summary>
	public GameObject[] sparticles;
	public GameObject slight;
	public GameObject lparticles1;
	public GameObject lparticles2;
	
	public void OnEnable()
	{
		// Global listeners, not bound to this object, so any sender of these messages toggles the
		// four stump emitters.
		Msg.AddListener("StumpParticlesEnable", new MsgDelegate(StumpParticlesEnable));
		Msg.AddListener("StumpParticlesDisable", new MsgDelegate(StumpParticlesDisable));
	}
	
	public void OnDisable()
	{
		Msg.RemoveListener("StumpParticlesEnable", new MsgDelegate(StumpParticlesEnable));
		Msg.RemoveListener("StumpParticlesDisable", new MsgDelegate(StumpParticlesDisable));
	}
	
	public void StumpParticlesEnable()
	{
		for (int i = 0; i < 4; i++)
		{
			sparticles[i].particleEmitter.emit = true;
		}
	}
	
	public void StumpParticlesDisable()
	{
		for (int i = 0; i < 4; i++)
		{
			sparticles[i].particleEmitter.emit = false;
		}
	}
	
	public void Start()
	{
		AudioSource audioSource = (AudioSource)gameObject.AddComponent("AudioSource");
		audioSource.playOnAwake = false;
		sparticles = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			// Builds the names StumpParticles1 to StumpParticles4; if GameObject.Find returns
			// null, the next line throws.
			sparticles[i] = GameObject.Find("MenuMain/StumpParticles" + (i + 1));
			sparticles[i].particleEmitter.emit = false;
		}
		lparticles1 = GameObject.Find("MenuMain/LightParticles1");
		lparticles1.particleEmitter.emit = false;
		lparticles2 = GameObject.Find("MenuMain/LightParticles2");
		lparticles2.particleEmitter.emit = false;
		slight = GameObject.Find("M_Main/D_Light");
		slight.active = true;
		slight.renderer.enabled = true;
		((FaderShower)GlSingleton.I().Get("FaderShower")).QuickFade(slight);
	}
	
	public void OnMouseEnter()
	{
		for (int i = 0; i < 4; i++)
		{
			sparticles[i].particleEmitter.emit = false;
		}
		// The scroller is added on the first hover only, so speed 0.07 is set once and an existing
		// component keeps its own speed.
		ScrollCloudsTexture scrollClouds = (ScrollCloudsTexture)slight.GetComponent("ScrollCloudsTexture");
		if (scrollClouds == null)
		{
			scrollClouds = (ScrollCloudsTexture)slight.AddComponent("ScrollCloudsTexture");
			scrollClouds.scrollSpeed = 0.07f;
		}
		lparticles1.particleEmitter.emit = true;
		lparticles2.particleEmitter.emit = true;
		// Stopping running tweens first keeps quick enter and exit events from stacking opposing
		// fades on slight.
		iTween.stop(slight);
		iTween.fadeTo(slight, new Hash()
		{
			{"alpha", 1f}
		});
	}
	
	public void OnMouseExit()
	{
		iTween.stop(slight);
		iTween.fadeTo(slight, new Hash()
		{
			{"alpha", 0f}
		});
		lparticles1.particleEmitter.emit = false;
		lparticles2.particleEmitter.emit = false;
		for (int i = 0; i < 4; i++)
		{
			sparticles[i].particleEmitter.emit = true;
		}
	}
	
	/// <summary>
	/// Coroutine: sets "ButtonsBusy" and plays the click, then stops tweens and waits one frame
	/// before the fade-out; ButtonsBusy is not reset in this class.
	/// </summary>
	public IEnumerator OnMouseDown()
	{
		if (Interface.CheckActive(gameObject))
		{
			GlSingleton.I().Set("ButtonsBusy", true);
			((SoundUtils)GlSingleton.I().Get("SoundUtils")).PlaySound(gameObject, "ButtonClickSound");
			iTween.stop(slight);
			yield return null;
			iTween.fadeTo(slight, new Hash()
			{
				{"alpha", 0f}
			});
			lparticles1.particleEmitter.emit = false;
			lparticles2.particleEmitter.emit = false;
			for (int i = 0; i < 4; i++)
			{
				sparticles[i].particleEmitter.emit = false;
			}
			Msg.Call("ShowStump");
		}
	}
}

/// <summary>
/// Retry button triggered by a click or by Return or KeypadEnter, only while the modal named
/// menuName is active in MenuManager; Action also needs Interface.CheckActive before it calls
/// "RetryStoryGame".
/// </summary>
[Serializable]
public class Button_TryAgain : MonoBehaviour
{
	public string menuName;
	public MenuManager mmanager;
	
	public void Start()
	{
		// Update and OnMouseDown use mmanager, so they depend on Start having found a MenuManager
		// registered in GlSingleton.
		mmanager = (MenuManager)RuntimeServices.Coerce(GlSingleton.I().Get("MenuManager"), typeof(MenuManager));
	}
	
	public void Update()
	{
		if (mmanager.CheckActiveModal(menuName))
		{
			if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
			{
				Action();
			}
		}
	}
	
	public void OnMouseDown()
	{
		if (mmanager.CheckActiveModal(menuName))
		{
			Action();
		}
	}
	
	public void Action()
	{
		if (Interface.CheckActive(gameObject))
		{
			if (Stat.isLog)
			{
				Debug.Log("Action TryAgain button");
			}
			Msg.Call("RetryStoryGame");
		}
	}
}
