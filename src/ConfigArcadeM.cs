/*
 * Sets up the arcade menu's Next and Back buttons, then sorts the arcade background's Castle
 * objects into twelve numbered groups. When SetCastlesView arrives, each group is enabled or
 * disabled from the player's arcade castles. A castle that becomes newly active plays a sound and
 * a fade-in, and coroutines run particle effects and fireworks around it. ForcedHide shortens any
 * running sequence through the shared iVisible flag.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class ConfigArcadeM : MonoBehaviour
{
	/// <summary>
	/// Holds twelve buckets keyed 1 to 12. Each bucket is a Hashtable used as a set of background
	/// objects, with the value always 1. Start fills it once and CastleEnable reads it.
	/// </summary>
	public Hashtable castles;

	/// <summary>
	/// ForcedHide clears this flag and SetCastlesView sets it again. While it is false,
	/// WaitAndCheck returns at its next 0.03 s poll, so a running appearance sequence steps through
	/// without waiting.
	/// </summary>
	public bool iVisible = true;

	public GameObject particlesFlashPrefab;
	public GameObject particlesShowPrefab;


	/// <summary>
	/// These are the interface names of the two buttons registered in Start; InterfaceState
	/// forwards a state to each of them.
	/// </summary>
	public string[] listStartInterface = new string[] 
		{"iArcadeMNext", "iArcadeMBack"};


	public void OnEnable()
	{    
		Msg.AddListener("SetCastlesView", SetCastlesView);

		Msg.AddListener("ForcedHide", ForcedHide);

		Msg.AddListener(gameObject, "InterfaceState", InterfaceState);
	}
	
	
	public void OnDisable()
	{
		Msg.RemoveListener("SetCastlesView", SetCastlesView);

		Msg.RemoveListener("ForcedHide", ForcedHide);

		Msg.RemoveListener(gameObject, "InterfaceState", InterfaceState);
	}


	public void InterfaceState(object st)
	{
		for (int i = 0; i < listStartInterface.Length; i += 1)
		{
			Msg.Call("InterfaceEvent", "ConfigArcadeM", listStartInterface[i], st);
		}
	}

	// Use this for initialization
	public void Start()
	{
		Interface.Add(gameObject, "iMenuArcadeM");
		
		GlSingleton gl	= GlSingleton.I();


		GameObject border 	= null;

		border = GameObject.Find("M_ArcadeM/Border_Next");
		Button_MouseOverEx btn				= (Button_MouseOverEx)border.AddComponent("Button_MouseOverEx");
		btn.scaleObjects.Add(border);
		btn.scaleObjects.Add(GameObject.Find("M_ArcadeM/Button_Next"));
		border.AddComponent("Button_Arcade");
		Interface.Add(border, "iArcadeMNext");
		
		border = GameObject.Find("M_ArcadeM/Border_Back");
		Button_MouseOverEx btn2				= (Button_MouseOverEx)border.AddComponent("Button_MouseOverEx");
		btn2.scaleObjects.Add(border);
		btn2.scaleObjects.Add(GameObject.Find("M_ArcadeM/Button_Back"));
		border.AddComponent("Button_BackMainMenu");
		Interface.Add(border, "iArcadeMBack");


		particlesFlashPrefab		= (GameObject)Resources.Load("Effect/FlashParticles4_prefab");
		particlesShowPrefab			= (GameObject)Resources.Load("Effect/MagicAppear4_prefab");


		castles		= new Hashtable();
		for (int s = 1; s <= 12; s += 1)
			castles.Add(s, new Hashtable());


		GameObject bgBack = (gl.Get("BackgroundManager") as BackgroundManager).GetBG("Background_ArcadeM");
		Component[] list = bgBack.GetComponentsInChildren(typeof(Transform));

		string objName;
		string objNum;
		int castleNum = 0;
		Hashtable objsCastle;
		
		foreach (Component comp in list)
		{
			objName =  comp.gameObject.name;
			if (objName.StartsWith("Castle"))
			{
				// The two characters after "Castle" pick the bucket, shifted up by one with 13
				// wrapping to 1: "Castle00" goes to 1, "Castle11" to 12 and "Castle12" to 1. A
				// shorter name, or non-digits there, makes Substring or Convert throw.
				objNum = objName.Substring(6,2);
				castleNum = Convert.ToInt32(objNum);
				castleNum += 1;
				
				if (castleNum == 13)
					castleNum = 1;
				
				objsCastle = (Hashtable)castles[castleNum];
				objsCastle.Add(comp.gameObject, 1);
			}
		}


	}





	public void ForcedHide()
	{
		iVisible = false;
	}




	public void CastleEnable(int num, bool enable)
	{
		Hashtable objs = (Hashtable)castles[num];

		bool state = false;
		foreach (GameObject lvl in objs.Keys)
		{
			// The active state is read before it is changed, so the sound and appearance run only
			// for an object going from inactive to enabled. Disabling a castle, or enabling one
			// already visible, plays nothing.
			state = (lvl as GameObject).active;

			(lvl as GameObject).SetActiveRecursively(enable);


			if (enable && !state) 
			{
				(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(lvl as GameObject, "CastleAppearanceSound");
				StartCoroutine(CastleAppearance(lvl as GameObject));
			}
		} 
	}




// появление замка
	public void ParticlesEnable(GameObject obj, bool state)
	{
		Component[] parts = obj.GetComponentsInChildren(typeof(ParticleEmitter));
		foreach (ParticleEmitter part in parts) part.emit = state;
	}

	
	public void InitAlpha(GameObject obj, float alpha)
	{
		Color color = obj.renderer.material.color;
		color.a = alpha;
		obj.renderer.material.color = color;
	}


	public IEnumerator WaitAndCheck(float tm)
	{
		float tmr = Time.time + tm;
		while (tmr > Time.time && iVisible) yield return new WaitForSeconds(0.03f);
		yield return null;
	}
	

	public IEnumerator CastleAppearance(GameObject obj)
	{
		// With the DoCastleEnabled flag off, the castle simply appears at full alpha.
		if (!GlSingleton.I().GetBoolean("DoCastleEnabled"))
		{
			InitAlpha(obj, 1);
			obj.active = true;
		}
		else
		{
			GameObject effObj = null;
			
			effObj = (GameObject)Instantiate(particlesShowPrefab);
			effObj.transform.parent			= obj.transform.parent;
			effObj.transform.localPosition	= obj.transform.localPosition;
			effObj.transform.rotation		= obj.transform.rotation;
			effObj.transform.localScale		= obj.transform.localScale;
			
			MeshFilter meshFilter1	= (MeshFilter)effObj.GetComponent("MeshFilter");
			MeshFilter meshFilter2	= (MeshFilter)obj.GetComponent("MeshFilter");
			
			// The effect object takes the castle's shared mesh, so the show effect has the
			// castle's shape; it is then moved one unit further along local z.
			meshFilter1.mesh				= meshFilter2.sharedMesh;
			
			float z; Vector3 pos;
			z = effObj.transform.localPosition.z + 1;
			pos = effObj.transform.localPosition;
			pos.z = z;
			effObj.transform.localPosition = pos;
			
			ParticlesEnable(effObj, true);
			InitAlpha(obj, 0);
			
			
			StartCoroutine(FireParticles(obj));
			// Timeline: flashes start at once. After 0.3 s the castle fades to alpha 1 over 1.5 s.
			// After another 1 s the fade is forced to its end and the effect stops emitting. The
			// effect is destroyed 1.5 s later, about 3.8 s in all.
			yield return StartCoroutine(WaitAndCheck(0.3f));
			
			iTween.fadeTo(obj, new Hashtable { { "alpha", 1.0f }, { "time", 1.5f } });
			ParticlesEnable(obj, true);
			yield return StartCoroutine(WaitAndCheck(1.0f));
			
			
			iTween.finishType(obj, "fade");
			ParticlesEnable(effObj, false);
			yield return StartCoroutine(WaitAndCheck(1.5f));
			
			Destroy(effObj);
		}
		yield return null;
	}
	

	public IEnumerator FireParticles(GameObject obj)
	{
		GameObject root = new GameObject();
		root.name = "CastleFlashRoot";
		root.transform.parent = obj.transform.parent;
		root.transform.localPosition = obj.transform.localPosition;
		
		float z; Vector3 pos;
		z = root.transform.localPosition.z + 1;
		pos = root.transform.localPosition;
		pos.z = z;
		root.transform.localPosition = pos;
		
		
		GameObject flash = null;
		int fireworkNum;
		Vector3 pos1;
		
		for (int i = 0; i < 4; i += 1)
		{
			// Places four flashes at random offsets within radius 0.4 of the root, each with a
			// random tint; integer Random.Range(1, 3) picks firework sound 1 or 2.
			pos1 = UnityEngine.Random.insideUnitCircle*0.4f;
			flash = (GameObject)Instantiate(particlesFlashPrefab);
			flash.transform.parent = root.transform;
			flash.transform.localPosition = pos1;
			RndParticlesColor(flash);
			
			fireworkNum = UnityEngine.Random.Range(1, 3);
			
			(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(root, "Firework0" + fireworkNum + "Sound");
			
			// Flashes are 0.3 to 0.7 s apart. Destroying the root one second after the last flash
			// also removes every flash parented to it.
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.3f,0.7f));
		}
		
		yield return new WaitForSeconds(1);
		Destroy(root);
		
		yield return null;
	}
	

	public void RndParticlesColor(GameObject obj)
	{
		Color color = default(Color);
		int rnd;
		// The integer range excludes 4, so one of the three cases always sets the color; the
		// material's existing _TintColor alpha is kept.
		rnd = UnityEngine.Random.Range(1, 4);
		
		switch (rnd) 
		{
			case 1:
				color = UnityEngine.Color.white;
			break;
			
			case 2:
				color = UnityEngine.Color.yellow;
			break;
			
			case 3:
				color = UnityEngine.Color.cyan;
			break;
		}
		color.a = obj.renderer.material.GetColor("_TintColor").a;
		obj.renderer.material.SetColor("_TintColor", color);
	}




public void SetCastlesView()
{
	iVisible = true;

	// Player castles are keyed by the strings "1" to "12" with bool values, and a missing key
	// counts as disabled. This local hides the castles field.
	Hashtable castles = GlSingleton.I().Player().GetCastles("Arcade");
	
	string rateNum;
	for (int i = 1; i <= 12; i += 1)
	{
		rateNum = Convert.ToString(i);
		if (castles.Contains(rateNum))
			CastleEnable(i, (bool)castles[rateNum]);
		else 
			CastleEnable(i, false);
	}
}



public void Main()
{}
}
