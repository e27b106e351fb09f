using System.Collections;
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[System.Serializable()]
public class LayerBlocks : LayerBody
{
	public Material _elMaterial;
	public int _elTexX;
	public int _elTexY;
	public int[] elSprites;
	public int[] elAge;
	public int[] elDetonate;
	public int[] elWeights;
	public int[] elSound;
	public int elCollapseCount;
	public int elCollapseRequired;
	public int iceWeight;
	public Hashtable defElements;
	public Material artMaterial;
	public Material artMaterial3;
	public int[] artSprites;
	public int[] artWeights;
	public Vector2[] artArea;

	public LayerBlocks(string lname, Vector2 _bodysize, GameObject _anchor, float _elementsize, Hashtable _eldict, bool _text, int _textpos) : base(lname, _bodysize, _anchor, _elementsize, _eldict, _text, _textpos)
	{
		_elMaterial = ((Material)(GlSingleton.I().Get("ElementMaterial")));
		_elTexX = 16;
		_elTexY = 16;
		// The six tables are parallel and indexed alike; each entry is one block type. elWeights
		// leaves a gap equal to elAge after each entry, because InitLayer registers the weaker
		// crack stages under the weights that follow.
		elSprites = new int[] {193, 0, 1, 2, 3, 4, 6, 8, 10, 12, 14, 15, 16, 19, 22, 25, 28, 31, 35, 38, 48, 49, 50, 51, 52, 54, 56, 58, 60, 62, 63, 64, 67, 70, 73, 76, 79, 83, 86, 96, 97, 98, 99, 100, 102, 104, 106, 108, 110, 111, 112, 115, 118, 121, 124, 127, 131, 134, 144, 145, 146, 147, 148, 150, 152, 154, 156, 158, 159, 160, 163, 166, 169, 172, 175, 179, 182};
		elAge = new int[] {1, 1, 1, 1, 1, 2, 2, 2, 2, 2, 1, 1, 3, 3, 3, 3, 3, 1, 3, 3, 1, 1, 1, 1, 2, 2, 2, 2, 2, 1, 1, 3, 3, 3, 3, 3, 1, 3, 3, 1, 1, 1, 1, 2, 2, 2, 2, 2, 1, 1, 3, 3, 3, 3, 3, 1, 3, 3, 1, 1, 1, 1, 2, 2, 2, 2, 2, 1, 1, 3, 3, 3, 3, 3, 1, 3, 3};
		elDetonate = new int[] {-1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 0, 1, 1, 1, 1, 1, 0, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 0, 1, 1, 1, 1, 1, 0, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 0, 1, 1, 1, 1, 1, 0, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 0, 1, 1, 1, 1, 1, 0, 1, 1};
		elWeights = new int[] {0, 1, 2, 3, 4, 5, 7, 9, 11, 13, 15, 16, 17, 20, 23, 26, 29, 32, 33, 36, 39, 40, 41, 42, 43, 45, 47, 49, 51, 53, 54, 55, 58, 61, 64, 67, 70, 71, 74, 77, 78, 79, 80, 81, 83, 85, 87, 89, 91, 92, 93, 96, 99, 102, 105, 108, 109, 112, 115, 116, 117, 118, 119, 121, 123, 125, 127, 129, 130, 131, 134, 137, 140, 143, 146, 147, 150};
		elSound = new int[] {0, 1, 1, 1, 1, 2, 2, 2, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 1, 1, 1, 1, 2, 2, 2, 3, 3, 3, 2, 3, 3, 3, 3, 3, 3, 3, 3, 1, 1, 1, 1, 2, 2, 2, 3, 3, 1, 3, 3, 3, 3, 3, 3, 1, 3, 3, 1, 1, 1, 1, 2, 2, 2, 3, 3, 1, 2, 3, 3, 3, 3, 3, 3, 3, 3};
		elCollapseCount = 0;
		elCollapseRequired = 999;
		iceWeight = 200;
		artMaterial = ((Material)(GlSingleton.I().Get("ArtifactMaterial")));
		artMaterial3 = ((Material)(GlSingleton.I().Get("Artifact3Material")));
		artArea = new Vector2[] {new Vector2(1, 0), new Vector2(1, -1), new Vector2(0, -1)};
		elMaterial = _elMaterial;
		elTexX = _elTexX;
		elTexY = _elTexY;
		defElements = new Hashtable();
	}

	public virtual void InitLayer()
	{
		LayerBlocks xy = this;
		alltex = ((Texture2D)(elMaterial.mainTexture));
		int a = 0;
		int d = 0;
		int h = 0;
		int i = 0;
		bool n = false;
		Element p = null;
		int t = 0;
		// For each type, the first stage is registered with its own weight and sprite, and only
		// that stage is enabled. Each further hit stage takes the next weight and the next sprite
		// cell, with one hit fewer. Example: weight 17, sprite 16, age 3 gives 17/16 (age 3),
		// 18/17 (age 2) and 19/18 (age 1).
		for (int s = 0; s < ((System.Array)elWeights).Length; s++)
		{
			if(elWeights[RuntimeServices.NormalizeArrayIndex((System.Array)elWeights, s)] != 0) n = true; else n = false;
			h = elDetonate[RuntimeServices.NormalizeArrayIndex((System.Array)elDetonate, s)];
			a = elWeights[RuntimeServices.NormalizeArrayIndex((System.Array)elWeights, s)];
			d = elSprites[RuntimeServices.NormalizeArrayIndex((System.Array)elSprites, s)];
			i = elAge[RuntimeServices.NormalizeArrayIndex((System.Array)elAge, s)];
			t = elSound[RuntimeServices.NormalizeArrayIndex((System.Array)elSound, s)];
			p = InitDict(a, d, h, i, n, false);
			p.elsound = t;
			// Weight 0 is the empty cell. It never counts toward the level goal.
			if (a == 0) p.elcollapserequired = 0;
			while (i > 1)
			{
				a = a + 1; d = d + 1;
				i = i - 1;
				p = InitDict(a, d, h, i, false, false);
				p.elsound = t;
			}
		}
		GameObject v = null;
		SpriteAnimatedTexture x = null;
		// Weights 33, 71, 109 and 147 are registered again with an animated sprite that starts at
		// cells 32, 80, 128 and 176. Their sound is read from the entry the loop made, so this has
		// to run after the loop.
		t = xy.GetDictElement(33).elsound;
		p = InitDict(33, 32, 1, 3, true, false);
		p.elsound = t;
		x = ((SpriteAnimatedTexture)(p.elsprite.AddComponent("SpriteAnimatedTexture")));
		x.StartAnimation(elTexX, elTexY, 32, 4, 10, true);
		// Sprites tagged "nomerge" are skipped by the hide and fade logic in
		// UpdateFromHashAndShow.
		p.elsprite.tag = "nomerge";
		t = xy.GetDictElement(71).elsound;
		p = InitDict(71, 80, 1, 3, true, false);
		p.elsound = t;
		x = ((SpriteAnimatedTexture)(p.elsprite.AddComponent("SpriteAnimatedTexture")));
		x.StartAnimation(elTexX, elTexY, 80, 4, 10, true);
		p.elsprite.tag = "nomerge";
		t = xy.GetDictElement(109).elsound;
		p = InitDict(109, 128, 1, 3, true, false);
		p.elsound = t;
		x = ((SpriteAnimatedTexture)(p.elsprite.AddComponent("SpriteAnimatedTexture")));
		x.StartAnimation(elTexX, elTexY, 128, 4, 10, true);
		p.elsprite.tag = "nomerge";
		t = xy.GetDictElement(147).elsound;
		p = InitDict(147, 176, 1, 3, true, false);
		p.elsound = t;
		x = ((SpriteAnimatedTexture)(p.elsprite.AddComponent("SpriteAnimatedTexture")));
		x.StartAnimation(elTexX, elTexY, 176, 4, 10, true);
		p.elsprite.tag = "nomerge";
		// Ice uses weight 200 and its own prefab with a collider. It is kept under the "add" key
		// prefix, so it sits beside a block in the same cell instead of replacing it.
		v = ((GameObject)(Resources.Load("Element/Ice_prefab")));
		a = iceWeight;
		d = iceWeight;
		GameObject z = ((GameObject)(UnityEngine.Object.Instantiate(v)));
		p = InitDict(a, d, z, 2, 1, true, true);
		p.elcollapserequired = 0;
		p.eladdkey = "add";
		// Artifacts take weights 301 to 392: 68 use artMaterial, sprite cells 0 to 67, and 24 use
		// artMaterial3, sprite cells 0 to 23. Both array lengths must equal 68 + 24.
		artSprites = new int[92];
		artWeights = new int[92];
		string @as = null;
		int bb = 68;
		for (int s = 0; s < bb; s++)
		{
			artWeights[RuntimeServices.NormalizeArrayIndex((System.Array)artWeights, s)] = 301 + s;
			artSprites[RuntimeServices.NormalizeArrayIndex((System.Array)artSprites, s)] = s;
		}
		for (int s = 0; s < bb; s++)
		{
			@as = layerName + "El" + (artWeights[RuntimeServices.NormalizeArrayIndex((System.Array)artWeights, s)] >= 0 ? "+" : string.Empty) + artWeights[RuntimeServices.NormalizeArrayIndex((System.Array)artWeights, s)];
			z = new Sprite(@as, 2, 2, artMaterial, 8, 16, artSprites[RuntimeServices.NormalizeArrayIndex((System.Array)artSprites, s)], true, true, 0.25f, 0.25f);
			z.tag = "nomerge";
			p = InitDict(artWeights[RuntimeServices.NormalizeArrayIndex((System.Array)artWeights, s)], artSprites[RuntimeServices.NormalizeArrayIndex((System.Array)artSprites, s)], z, 3, 1, true, false);
			p.elcollapserequired = 0;
		}
		bb = 24;
		// Weight 301 + s, so this group covers weights 369 to 392, while its sprite cells start
		// again at 0.
		for (int s = 68; s < bb + 68; s++)
		{
			artWeights[RuntimeServices.NormalizeArrayIndex((System.Array)artWeights, s)] = 301 + s;
			artSprites[RuntimeServices.NormalizeArrayIndex((System.Array)artSprites, s)] = s - 68;
		}
		for (int s = 68; s < bb + 68; s++)
		{
			@as = layerName + "El" + (artWeights[RuntimeServices.NormalizeArrayIndex((System.Array)artWeights, s)] >= 0 ? "+" : string.Empty) + artWeights[RuntimeServices.NormalizeArrayIndex((System.Array)artWeights, s)];
			z = new Sprite(@as, 2, 2, artMaterial3, 8, 4, artSprites[RuntimeServices.NormalizeArrayIndex((System.Array)artSprites, s)], true, true, 0.25f, 0.25f);
			z.tag = "nomerge";
			p = InitDict(artWeights[RuntimeServices.NormalizeArrayIndex((System.Array)artWeights, s)], artSprites[RuntimeServices.NormalizeArrayIndex((System.Array)artSprites, s)], z, 3, 1, true, false);
			p.elcollapserequired = 0;
		}
	}

	public virtual Element InitDict(int _elweight, int _elsprite, GameObject _spriteobject, int _eldetonate, int _elage, bool _elenable, bool _collider)
	{
		LayerBlocks n = this;
		if (_collider) _spriteobject.AddComponent(typeof(BoxCollider));
		string a = layerName + "El" + (_elweight >= 0 ? "+" : string.Empty) + _elweight;
		_spriteobject.name = a;
		Element d = n.InitElement(_elweight, _spriteobject);
		d.elspritenum = _elsprite;
		d.eldetonate = _eldetonate;
		d.elage = _elage;
		d.elenable = _elenable;
		return d;
	}

	/// <summary>
	/// An artifact is stored under every cell it covers, so each key that points to it has to be
	/// removed. The loop runs over a clone because removing entries from a Hashtable during
	/// enumeration throws.
	/// </summary>
	public virtual void DeleteElement(Element el)
	{
		if (el.eldetonate == 3)
		{
			Element a = null;
			Hashtable d = ((Hashtable)(elements.Clone()));
			string h = null;
			foreach(string h_loopVar in d.Keys)
			{
				h = (string)h_loopVar;
				a = ((Element)(elements[h]));
				if (RuntimeServices.EqualityOperator(a, el)) elements.Remove(h);
			}
			el.Destruct();
		}
		else el.Destruct();
	}

	public virtual void SetBlock(Vector2 pos, Element val, bool destruct)
	{
		LayerBlocks h = this;
		string a = val.eladdkey + GetKey(pos);
		if (destruct)
		{
			Element d = ((Element)(elements[a]));
			if (d != null) h.DeleteElement(d);
		}
		h.HashAdd(elements, a, val);
	}

	/// <summary>
	/// An artifact (eldetonate 3) is written at pos and at each artArea offset: the cell to the
	/// right, the one below it, and the one below pos. All four keys hold the same Element.
	/// </summary>
	public override void SetElement(Vector2 pos, Element val, bool destruct)
	{
		LayerBlocks i = this;
		i.SetBlock(pos, val, destruct);
		if (val.eldetonate == 3)
		{
			int a = 0;
			Vector2[] d = artArea;
			for (int h = ((System.Array)d).Length; a < h; a++) i.SetBlock(pos + d[a], val, destruct);
		}
	}

	public override bool GetElementRawBrake(string key)
	{
		LayerBlocks d = this;
		Element a = d.GetRawElement(key);
		// True only for a non-empty element whose eldetonate is neither 0 nor 2.
		if (a != null && a.elweight != 0) if (a.eldetonate == 0 || a.eldetonate == 2) return false; else return true; else return false;
	}

	/// <summary>
	/// Looks at the cell one row up (y + 1) under the given key prefix and reports whether it holds
	/// ice.
	/// </summary>
	public virtual bool GetElementFreeze(Vector2 pos, string addkey)
	{
		LayerBlocks d = this;
		int a = d.GetElementWeight(pos + new Vector2(0, 1), addkey);
		if (a == iceWeight) return true; else return false;
	}

	public override void UpdateFromHashAndShow()
	{
		LayerBlocks y = this;
		GameObject a = null;
		Vector2 d;
		int h = 0;
		Element i = null;
		UnityScript.Lang.Array n = new UnityScript.Lang.Array();
		// Board positions are 1-based. The list n holds cells already claimed by a drawn artifact,
		// so an artifact is drawn once and not again from the cells it covers.
		for (int p = Mathf.CeilToInt(bodysize.y) - 1; p >= 0; p--)
		{
			for (int s = 0; s < bodysize.x; s++)
			{
				d = new Vector2(s + 1, p + 1);
				h = y.GetElementWeight(d, string.Empty);
				i = y.GetDictElement(h);
				if (i.eldetonate == 3)
				{
					if (!((IList)n).Contains(d))
					{
						n.Add(d);
						for (int t = 0; t < ((System.Array)artArea).Length; t++) n.Add(d + artArea[RuntimeServices.NormalizeArrayIndex((System.Array)artArea, t)]);
						a = y.DrawElement(d, h, false);
						if (a)
						{
							if (a.tag == "nomerge") continue;
							(((FaderShower)(GlSingleton.I().Get("FaderShower")))).StartCoroutine_Auto((((FaderShower)(GlSingleton.I().Get("FaderShower")))).Show(a, 1, 0.5f));
						}
					}
				}
				else
				{
					a = y.DrawElement(d, h, false);
					if (a)
					{
						if (a.tag == "nomerge") continue;
						// Ordinary blocks start hidden and artifacts fade in. The whole anchor
						// fades in after the loop.
						a.renderer.enabled = false;
					}
				}
			}
		}
		n.Clear();
		y.Merge(3);
		(((FaderShower)(GlSingleton.I().Get("FaderShower")))).StartCoroutine_Auto((((FaderShower)(GlSingleton.I().Get("FaderShower")))).Show(elAnchor, 1, 0.5f));
		(((FaderShower)(GlSingleton.I().Get("FaderShower")))).StartCoroutine_Auto((((FaderShower)(GlSingleton.I().Get("FaderShower")))).Show(textAnchor, 1, 0.5f));
	}

	public override GameObject DrawElement(Vector2 pos, string addkey, bool merge)
	{
		LayerBlocks ga = this;
		Element a = ga.GetElement(pos, addkey);
		GameObject d = null;
		if (a != null && a.elweight != 0)
		{
			d = ga.CreateSprite(elAnchor, pos, addkey);
			GameObject h = ga.DrawText(pos, addkey);
			BlockInGame i;
			if (a.eldetonate == 2)
			{
				// Ice is moved 1.5 units toward the camera so it draws in front of the block it
				// shares the cell with. Its text moves the same amount.
				float n = d.transform.localPosition.z - 1.5f;
				Vector3 p = d.transform.localPosition;
				float s;
				Vector3 t;
				float x;
				p.z = x = n;
				Vector3 y;
				d.transform.localPosition = y = p;
				if (h)
				{
					s = h.transform.localPosition.z - 1.5f;
					t = h.transform.localPosition;
					float @as;
					t.z = @as = s;
					Vector3 bb;
					h.transform.localPosition = bb = t;
				}
			}
			i = ((BlockInGame)(d.AddComponent("BlockInGame")));
			i.Do(this, a, pos);
			if (a.eldetonate == 3) d.AddComponent("ArtifactLiberty");
		}
		if (merge) ga.Merge(3);
		return d;
	}

	public override GameObject FlyElement(Vector2 pos, string addkey, bool merge, Vector3 startPos)
	{
		LayerBlocks by = this;
		Element a = by.GetElement(pos, addkey);
		GameObject d = null;
		if (a != null && a.elweight != 0)
		{
			d = by.CreateAloneSpriteXY(elAnchor, startPos, a.elweight);
			a.elsprite = d;
			Vector3 h = by.GetXYObject(Vector3.zero, pos);
			if (a.eldetonate == 2)
			{
				// The flying sprite starts 3 units forward and lands 1.5 units forward, the same
				// depth DrawElement uses for ice.
				float i = d.transform.localPosition.z - 3;
				Vector3 n = d.transform.localPosition;
				float s;
				n.z = s = i;
				Vector3 t;
				d.transform.localPosition = t = n;
				h.z = h.z - 1.5f;
			}
			iTween.moveTo(d, new Boo.Lang.Hash{{"time", 0.5f}, {"position", h}, {"transition", "easeOutSine"}});
		}
		if (merge) by.Merge(3);
		return d;
	}

	/// <summary>
	/// Only types with elcollapserequired not equal to 0 count. That leaves out empty cells, ice
	/// and artifacts.
	/// </summary>
	public override void CollapseInc(int _elweight)
	{
		LayerBlocks d = this;
		Element a = d.GetDictElement(_elweight);
		if (a.elcollapserequired != 0)
		{
			elCollapseCount = elCollapseCount + 1;
			Msg.Call("SetPiecesBar");
		}
		CheckEndLevel();
	}

	/// <summary>
	/// Checked only while the timer runs. With no block goal, the level counts as complete at once.
	/// elCollapseRequired starts at 999, so a real goal has to be set from outside. BlockButterfly
	/// fires on each check made while exactly one block is left.
	/// </summary>
	public override void CheckEndLevel()
	{
		if (((TimeManager)(GlSingleton.I().Get("TimeManager"))).timeenable)
		if (!GlSingleton.I().GetBoolean("BlocksRequired"))
			GlSingleton.I().ReReg("BlocksComplete", true);
		else
		{
			if (elCollapseCount >= elCollapseRequired) GlSingleton.I().ReReg("BlocksComplete", true);
			if (elCollapseRequired - elCollapseCount == 1) Msg.Call("BlockButterfly");
		}
	}

	public override GameObject DrawElementForExplode(Vector2 pos, int _elweight, int _epicentreWeight)
	{
		LayerBlocks ok = this;
		GameObject a = null;
		a = ok.DrawAloneElement(pos, _elweight, false);
		AudioSource d;
		Element h;
		FlyArtifact i;
		Detonate n;
		int p;
		string s;
		// Moved 0.01 forward so the explosion copy draws over the sprite it replaces.
		float t = a.transform.localPosition.z - 0.01f;
		Vector3 v = a.transform.localPosition;
		float x;
		Vector3 y;
		float z;
		Vector3 @as;
		float bf;
		v.z = bf = t;
		Vector3 by;
		a.transform.localPosition = by = v;
		a.name = a.name + "_exp";
		d = ((AudioSource)(a.AddComponent("AudioSource")));
		d.playOnAwake = false;
		h = ok.GetDictElement(_elweight);
		if (h.eldetonate == 3)
		{
			x = a.transform.localPosition.z - 3;
			y = a.transform.localPosition;
			float de;
			y.z = de = x;
			Vector3 @do;
			a.transform.localPosition = @do = y;
			i = ((FlyArtifact)(a.AddComponent("FlyArtifact")));
			i.currentlayer = this;
			i.elweight = _elweight;
		}
		else
		{
			if (h.eldetonate == 2)
			{
				z = a.transform.localPosition.z - 1.5f;
				@as = a.transform.localPosition;
				float ed;
				@as.z = ed = z;
				Vector3 el;
				a.transform.localPosition = el = @as;
			}
			n = ((Detonate)(a.AddComponent("Detonate")));
			n.currentlayer = this;
			n.elweight = _elweight;
			n.soundManager = "ExplodeBlockSoundManager";
			if (_elweight == iceWeight) n.sndName = "BlockIceExplodeSound";
			else
			{
				p = h.elage;
				s = null;
				// The sound name is built from the type's sound group and whether this is the last
				// hit. Example: elsound 2 and age 1 give "Block2ExplodeSound", and age 3 gives
				// "Block2CrackSound".
				if (p == 1) s = "ExplodeSound"; else s = "CrackSound";
				n.sndName = "Block" + h.elsound + s;
			}
		}
		return a;
	}

	/// <summary>
	/// Turns an existing element into another type in place. Its fields are copied from the
	/// dictionary entry, and its mesh is rebuilt to show the new sprite cell on the 16x16 grid.
	/// </summary>
	public virtual void TransformElement(Vector2 pos, Element el, int elweight)
	{
		LayerBlocks y = this;
		Element a = y.GetDictElement(elweight);
		el.elweight = a.elweight;
		el.elenable = a.elenable;
		el.elage = a.elage;
		el.eldetonate = a.eldetonate;
		el.elcollapserequired = a.elcollapserequired;
		el.eladdkey = a.eladdkey;
		if (el.elsprite)
		{
			string d = layerName + "El" + (el.elweight >= 0 ? "+" : string.Empty) + el.elweight;
			el.elsprite.name = d;
			SpriteAnimatedTexture h = (SpriteAnimatedTexture)(el.elsprite.GetComponent("SpriteAnimatedTexture"));
			// The animation is removed so it cannot overwrite the new static UVs.
			if (h) UnityEngine.Object.Destroy(h);
			ElementID i = (ElementID)(el.elsprite.GetComponent("ElementID"));
			if (i) i.elweight = el.elweight;
			SpriteMesh n = (SpriteMesh)(el.elsprite.GetComponent("SpriteMesh"));
			Material p = el.elsprite.renderer.material;
			Vector2 s = new Vector2(0, 0);
			if (p && ((UnityEngine.Object)(p.mainTexture))) s = new Vector2(1f / p.mainTexture.width, 1f / p.mainTexture.height);
			Vector2[] t = Sprite.GetTexUV(s, _elTexX, _elTexY, a.elspritenum);
			n.CreateMesh(t);
		}
		y.DrawText(pos, el.eladdkey);
		y.Merge(3);
	}

	/// <summary>
	/// Returns the hits left after this one. It returns -1 for an empty cell and 0 when this hit
	/// clears the block. A surviving block moves to weight h + 1, the next crack stage built in
	/// InitLayer.
	/// </summary>
	public virtual int KnockBlock(Vector2 pos, string addkey)
	{
		LayerBlocks n = this;
		int a = -1;
		Element d = n.GetElement(pos, addkey);
		int h = n.GetElementWeight(pos, addkey);
		if (h != 0)
		{
			int i = d.elage;
			if (i > 1) n.TransformElement(pos, d, h + 1);
			a = i - 1;
		}
		return a;
	}

	/// <summary>
	/// An artifact is reported once, under its anchor cell. The anchor is found by stepping left
	/// and then up while the neighbour holds the same Element, which undoes the +x and -y offsets
	/// of artArea.
	/// </summary>
	public override Hashtable GetWeightHash()
	{
		LayerBlocks x = this;
		Hashtable a = new Hashtable();
		UnityScript.Lang.Array d = new UnityScript.Lang.Array();
		Element h = null;
		Vector2 n;
		Element p = null;
		string s = null;
		foreach(string t_loopVar in elements.Keys)
		{
			string t = t_loopVar;
			h = (Element)(elements[t]);
			if (h.eldetonate == 3)
			{
				if (!((IList)d).Contains(h))
				{
					d.Add(h);
					n = x.GetXY(t);
					s = GetKey(n + new Vector2(- 1, 0));
					if (elements.Contains(s))
					{
						p = (Element)(elements[s]);
						if (RuntimeServices.EqualityOperator(p, h)) n += new Vector2(- 1, 0);
					}
					s = GetKey(n + new Vector2(0, 1));
					if (elements.Contains(s))
					{
						p = (Element)(elements[s]);
						if (RuntimeServices.EqualityOperator(p, h)) n += new Vector2(0, 1);
					}
					s = GetKey(n);
					a.Add(s, ((Element)(elements[s])).elweight);
				}
			}
			else a.Add(t, ((Element)(elements[t])).elweight);
		}
		d.Clear();
		return a;
	}

	public override void LayerClearArea(bool _merge)
	{
		// The objects held in defElements are destroyed before the base class clears the area.
		foreach(object a_loopVar in defElements.Keys)
		{
			object a = a_loopVar;
			if (RuntimeServices.ToBool(defElements[a]))
			{
				UnityEngine.Object.Destroy(((UnityEngine.Object)(defElements[a])));
			}
		}
		defElements.Clear();
		base.LayerClearArea(_merge);
	}

	public override void Main()
	{
	}

}
