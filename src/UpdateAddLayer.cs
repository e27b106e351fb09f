/*
 * Animates elements being added to a layer. Start gives each cell with a non-zero "add" weight a
 * hidden element, and a wind effect flies to it from the main person's position before the element
 * is revealed and grown. When every wind has left wpArr, Start places artifact defense objects on
 * elements whose eldetonate is 3. It then clears the load flags, may show a level tip, and removes
 * this component. OnDisable destroys winds still alive.
 */
using System;

[System.Serializable]
public class UpdateAddLayer : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Must be set before Start runs; it supplies the grid size, the anchor and element drawing.
	/// </summary>
	public LayerBody currentlayer;
	/// <summary>
	/// Main person's position in elAnchor local space with z forced to -3.5; both winds and
	/// defenses start their flights here.
	/// </summary>
	public UnityEngine.Vector3 startPos;
	/// <summary>
	/// Holds the live wind objects: FlyWind adds each one and removes it after its element is
	/// revealed, and Start polls until the list is empty.
	/// </summary>
	public UnityScript.Lang.Array wpArr = new UnityScript.Lang.Array();
	/// <summary>
	/// Keys are level numbers checked in Story mode; the matching value is passed unchanged to
	/// ShowTips.
	/// </summary>
	public System.Collections.Hashtable tipsmsg = new Boo.Lang.Hash {
		{1, 1},
		{3, 7},
		{5, 10},
		{7, 12},
		{12, 16},
		{14, 18},
		{16, 20},
		{26, 26},
		{28, 28},
		{40, 35},
		{42, 37},
		{56, 45},
		{58, 47},
		{72, 55},
		{74, 57},
		{88, 65},
		{104, 74},
		{120, 83},
		{136, 92},
		{152, 101},
		{168, 110}
	};
	/// <summary>
	/// Lets SoundIce play its sound only once per component.
	/// </summary>
	private bool doSound = true;
	
	/// <summary>
	/// Destroys each wind object still listed and empties the list.
	/// </summary>
	public void OnDisable()
	{
		UnityEngine.GameObject go;
		System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(wpArr);
		while (enumerator.MoveNext())
		{
			go = (UnityEngine.GameObject)Boo.Lang.Runtime.RuntimeServices.Coerce(enumerator.Current, typeof(UnityEngine.GameObject));
			if (go)
			{
				UnityEngine.MonoBehaviour.Destroy(go);
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, go);
			}
		}
		wpArr.Clear();
	}
	
	/// <summary>
	/// Turns go about z by the angle between the vertical and the line to pos, converted from
	/// radians to degrees: for go at (0,0) and pos (1,1), acos(1/√2) gives 45. The angle always
	/// lies between 0 and 90 and is added to the current rotation.
	/// </summary>
	public void RotateSpriteToPoint(UnityEngine.GameObject go, UnityEngine.Vector2 pos)
	{
		UnityEngine.Vector2 point_1 = (UnityEngine.Vector2)go.transform.position;
		float dy = UnityEngine.Mathf.Abs(pos.y - go.transform.position.y);
		float dist = UnityEngine.Vector2.Distance(point_1, pos);
		float angle = UnityEngine.Mathf.Acos(dy / dist) * 57.29578f;
		go.transform.Rotate(0f, 0f, angle);
	}
	
	public System.Collections.IEnumerator Start()
	{
		Msg.Call("SetCrow");
		yield return new UnityEngine.WaitForSeconds(0.3f);
		startPos = currentlayer.elAnchor.transform.InverseTransformPoint(((ConfigMatch3)GlSingleton.I().@Get("ConfigMatch3")).mainperson.transform.position);
		startPos.z = 3.5f * -1;
		for (int y = 0; y < currentlayer.bodysize.y; y++)
		{
			for (int x = 0; x < currentlayer.bodysize.x; x++)
			{
				// Cells are 1-based, so loop index (0,0) asks for cell (1,1).
				UnityEngine.Vector2 pos = new UnityEngine.Vector2(x + 1, y + 1);
				int weight = currentlayer.GetElementWeight(pos, "add");
				if (weight != 0)
				{
					SoundIce();
					StartCoroutine_Auto(FlyWind(pos, weight));
					// Each flight starts 0.03 s after the previous one, so ten cells start over
					// 0.3 s.
					yield return new UnityEngine.WaitForSeconds(0.03f);
				}
			}
		}
		// Continues only after every FlyWind has removed its wind, which happens once its element
		// is revealed and grown.
		while (wpArr.length != 0)
		{
			yield return new UnityEngine.WaitForSeconds(0.01f);
		}
		// Runs as its own coroutine; Start does not wait for it.
		StartCoroutine_Auto(SetArtifactDefense());
		GlSingleton.I().@ReReg("LoadPostLevel", false);
		if (GlSingleton.I().@GetString("GameType") == "Story")
		{
			int level = GlSingleton.I().@GetInt("LevelNumber");
			if (tipsmsg.Contains(level))
			{
				yield return new UnityEngine.WaitForSeconds(0.7f);
				Msg.Call("ShowTips", tipsmsg[level]);
			}
		}
		GlSingleton.I().@ReReg("IceOnLoad", false);
		// Removes only this component, one second later.
		UnityEngine.Object.Destroy(this, 1f);
	}

	/// <summary>
	/// An element can sit under several keys of elements, and done makes sure each element with
	/// eldetonate 3 gets one defense. The position is shifted to the left neighbour and then the
	/// (0,1) neighbour when they hold the same element. Starting at (3,2) with (2,2) and (2,3) both
	/// the same element, pos ends at (2,3). defElements then maps that cell and each artArea offset
	/// from it to the one defense object.
	/// </summary>
	public System.Collections.IEnumerator SetArtifactDefense()
	{
		UnityScript.Lang.Array done = new UnityScript.Lang.Array();
		Element element = (Element) null;
		Element neighbour = (Element) null;
		UnityEngine.Vector2 pos = default(UnityEngine.Vector2);
		string key = (string) null;
		UnityEngine.GameObject defense = (UnityEngine.GameObject) null;
		UnityEngine.Vector3 localPos = default(UnityEngine.Vector3);
		System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(currentlayer.elements.Keys);
		while (enumerator.MoveNext())
		{
			string elKey = ((string)Boo.Lang.Runtime.RuntimeServices.Coerce(enumerator.Current, typeof(string)));
			element = ((Element)Boo.Lang.Runtime.RuntimeServices.Coerce(currentlayer.elements[elKey], typeof(Element)));
			UnityScript.Lang.UnityRuntimeServices.Update(enumerator, elKey);
			if (element.eldetonate != 3 || Boo.Lang.Runtime.RuntimeServices.op_Member(element, (System.Collections.IList) done))
			{
				continue;
			}
			done.Add(element);
			pos = currentlayer.GetXY(elKey);
			UnityScript.Lang.UnityRuntimeServices.Update(enumerator, elKey);
			key = LayerBody.GetKey(pos + new UnityEngine.Vector2(-1, 0));
			if (currentlayer.elements.Contains(key))
			{
				neighbour = ((Element)Boo.Lang.Runtime.RuntimeServices.Coerce(currentlayer.elements[key], typeof(Element)));
				if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(neighbour, element))
				{
					pos += new UnityEngine.Vector2(-1, 0);
				}
			}
			key = LayerBody.GetKey(pos + new UnityEngine.Vector2(0, 1));
			if (currentlayer.elements.Contains(key))
			{
				neighbour = ((Element)Boo.Lang.Runtime.RuntimeServices.Coerce(currentlayer.elements[key], typeof(Element)));
				if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(neighbour, element))
				{
					pos += new UnityEngine.Vector2(0, 1);
				}
			}
			localPos = currentlayer.GetXYObject(UnityEngine.Vector3.zero, pos);
			// Places at most one defense per frame.
			yield return new UnityEngine.WaitForEndOfFrame();
			defense = (UnityEngine.GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)GlSingleton.I().GetGO("ArtifactDefense"));
			defense.tag = "nomerge";
			defense.transform.parent = currentlayer.elAnchor.transform;
			defense.transform.localScale = defense.transform.localScale * currentlayer.elSize;
			defense.transform.localPosition = startPos;
			// Offsets by half an element size and moves toward the camera: elSize 1 and localPos
			// (2,-3,0) give (2.5,-3.5,-2.1).
			UnityEngine.Vector3 targetPos = localPos + new UnityEngine.Vector3(currentlayer.elSize * 0.5f, currentlayer.elSize * -1 * 0.5f, 2.1f * -1);
			FlyDefense(defense, targetPos);
			((LayerBlocks)currentlayer).defElements.Add(pos, defense);
			UnityEngine.Vector2[] area = ((LayerBlocks)currentlayer).artArea;
			for (int i = 0; i < area.Length; i++)
			{
				((LayerBlocks)currentlayer).defElements.Add(pos + area[i], defense);
			}
		}
		done.Clear();
	}

	/// <summary>
	/// For 0.7 s the object grows from 0.01 scale, moves to targPos and turns back from z 180, all
	/// linear; CheatMode 2 also fades it to 0.3 alpha.
	/// </summary>
	public void FlyDefense(UnityEngine.GameObject obj, UnityEngine.Vector3 targPos)
	{
		System.Collections.Hashtable scaleArgs = new Boo.Lang.Hash();
		scaleArgs.Add("time", 0.7f);
		scaleArgs.Add("transition", "linear");
		scaleArgs.Add("scale", UnityEngine.Vector3.one * 0.01f);
		iTween.scaleFrom(obj, scaleArgs);
		System.Collections.Hashtable moveArgs = new Boo.Lang.Hash();
		moveArgs.Add("time", 0.7f);
		moveArgs.Add("transition", "linear");
		moveArgs.Add("position", targPos);
		iTween.moveTo(obj, moveArgs);
		System.Collections.Hashtable rotateArgs = new Boo.Lang.Hash();
		rotateArgs.Add("time", 0.7f);
		rotateArgs.Add("transition", "linear");
		rotateArgs.Add("z", 180);
		iTween.rotateFrom(obj, rotateArgs);
		if (GlSingleton.I().@GetInt("CheatMode") == 2)
		{
			System.Collections.Hashtable fadeArgs = new Boo.Lang.Hash();
			fadeArgs.Add("time", 0.7f);
			fadeArgs.Add("alpha", 0.3f);
			iTween.fadeTo(obj, fadeArgs);
		}
		SoundUtils sound = (SoundUtils)GlSingleton.I().@Get("SoundUtils");
		sound.PlaySound(obj, "IceDefenseSetSound");
	}
	
	public System.Collections.IEnumerator FlyWind(UnityEngine.Vector2 pos, int elw)
	{
		// The element is drawn hidden until its wind arrives.
		UnityEngine.GameObject element = currentlayer.DrawElement(pos, elw, false);
		element.renderer.enabled = false;
		UnityEngine.GameObject wind = (UnityEngine.GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)GlSingleton.I().GetGO("FlyWind"));
		wind.transform.parent = currentlayer.elAnchor.transform;
		wind.transform.localScale = wind.transform.localScale * currentlayer.elSize;
		wind.transform.localPosition = startPos;
		wpArr.Add(wind);
		UnityEngine.Vector3 target = element.transform.localPosition;
		// Uses the same z as startPos, so the flight stays in one plane.
		target.z = 3.5f * -1;
		System.Collections.Hashtable moveArgs = new Boo.Lang.Hash();
		moveArgs.Add("time", 0.7f);
		moveArgs.Add("position", target);
		moveArgs.Add("transition", "easeOutSine");
		iTween.moveTo(wind, moveArgs);
		// Matches the 0.7 s move so the element appears when the wind lands.
		yield return new UnityEngine.WaitForSeconds(0.7f);
		UnityEngine.Component[] emitters = wind.GetComponentsInChildren(typeof(UnityEngine.ParticleEmitter));
		// Stops new particles only; the wind object is destroyed later.
		for (int i = 0; i < emitters.Length; i++)
		{
			((UnityEngine.ParticleEmitter)emitters[i]).emit = false;
		}
		// If the element no longer exists, the 1 s grow wait is skipped.
		if (element)
		{
			element.renderer.enabled = true;
			Grower grower = (Grower)element.AddComponent("Grower");
			grower.growtime = 1f;
			yield return new UnityEngine.WaitForSeconds(1f);
		}
		// With its element present, the wind leaves wpArr 1.7 s after starting and is destroyed at
		// 2.7 s.
		wpArr.Remove(wind);
		yield return new UnityEngine.WaitForSeconds(1f);
		if (wind)
		{
			UnityEngine.Object.Destroy(wind);
		}
	}

	public void SoundIce()
	{
		if (doSound)
		{
			doSound = false;
			((SoundUtils)GlSingleton.I().@Get("SoundUtils")).PlaySound(this.gameObject, "NewIceSound");
		}
	}
	
	public void Main()
	{
	}
}
