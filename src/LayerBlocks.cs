/*
 * Builds and drives a grid layer of blocks. InitLayer registers the element kinds by weight: table
 * blocks with their crack stages, four animated kinds, ice, and two sets of artifacts that each
 * cover 2 by 2 cells. The other methods place, draw, fly, hit, transform and explode cells that
 * refer to those entries. Cells live in the inherited elements table under an add key plus
 * position key, and one artifact Element is stored under all four of its cells, which
 * DeleteElement, UpdateFromHashAndShow and GetWeightHash each account for. KnockBlock steps a
 * block to its next weight through TransformElement, and CollapseInc feeds the end-of-level check
 * through GlSingleton flags.
 */
using System.Collections;
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityScript.Lang;
using Boo.Lang.Runtime;

/// <summary>
/// The constructor only sets tables and materials; InitLayer has to run before any lookup by
/// weight, since GetDictElement reads the entries it registers.
/// </summary>
[System.Serializable()]
public class LayerBlocks : LayerBody
{
	/// <summary>
	/// Element sheet and its 16 by 16 cell grid; copied into the inherited elMaterial, elTexX and
	/// elTexY, and TransformElement reuses _elTexX and _elTexY to rebuild UVs.
	/// </summary>
	public Material _elMaterial;
	public int _elTexX;
	public int _elTexY;
	/// <summary>
	/// Parallel tables read at the same index by InitLayer: start sprite cell, hits (age), detonate
	/// kind, weight and sound group. After each weight comes a gap equal to its age, e.g. weight 5
	/// with age 2 leaves 6 for its cracked stage, so the next entry is 7.
	/// </summary>
	public int[] elSprites;
	public int[] elAge;
	public int[] elDetonate;
	public int[] elWeights;
	public int[] elSound;
	/// <summary>
	/// Cleared blocks counted toward the goal, compared with elCollapseRequired in CheckEndLevel;
	/// the goal defaults to 999.
	/// </summary>
	public int elCollapseCount;
	public int elCollapseRequired;
	/// <summary>
	/// Weight of ice; InitLayer also uses it as the sprite number, and GetElementFreeze and
	/// DrawElementForExplode compare against it.
	/// </summary>
	public int iceWeight;
	/// <summary>
	/// Objects that LayerClearArea destroys before emptying the table.
	/// </summary>
	public Hashtable defElements;
	public Material artMaterial;
	public Material artMaterial3;
	/// <summary>
	/// Filled by InitLayer: slots 0 to 67 hold weights 301 to 368 drawn from artMaterial, slots 68
	/// to 91 the rest drawn from artMaterial3.
	/// </summary>
	public int[] artSprites;
	public int[] artWeights;
	/// <summary>
	/// Offsets from an artifact's anchor to its other three cells, so the anchor is the cell with
	/// the lowest x and highest y of the four.
	/// </summary>
	public Vector2[] artArea;

	public LayerBlocks(string lname, Vector2 _bodysize, GameObject _anchor, float _elementsize, Hashtable _eldict, bool _text, int _textpos) : base(lname, _bodysize, _anchor, _elementsize, _eldict, _text, _textpos)
	{
		_elMaterial = ((Material)(GlSingleton.I().Get("ElementMaterial")));
		_elTexX = 16;
		_elTexY = 16;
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

	/// <summary>
	/// Registration order matters: the table loop first, then four entries registered again as
	/// animated, then ice, then artifacts.
	/// </summary>
	public virtual void InitLayer()
	{
		alltex = ((Texture2D)(elMaterial.mainTexture));
		int weight = 0;
		int sprite = 0;
		int detonate = 0;
		int age = 0;
		bool enabled = false;
		Element element = null;
		int sound = 0;
		for (int i = 0; i < elWeights.Length; i++)
		{
			// Weight 0 is the empty element and stays disabled; other table entries are enabled at
			// their top stage only.
			if(elWeights[RuntimeServices.NormalizeArrayIndex((System.Array)elWeights, i)] != 0) enabled = true; else enabled = false;
			detonate = elDetonate[RuntimeServices.NormalizeArrayIndex((System.Array)elDetonate, i)];
			weight = elWeights[RuntimeServices.NormalizeArrayIndex((System.Array)elWeights, i)];
			sprite = elSprites[RuntimeServices.NormalizeArrayIndex((System.Array)elSprites, i)];
			age = elAge[RuntimeServices.NormalizeArrayIndex((System.Array)elAge, i)];
			sound = elSound[RuntimeServices.NormalizeArrayIndex((System.Array)elSound, i)];
			element = InitDict(weight, sprite, detonate, age, enabled, false);
			element.elsound = sound;
			// The empty element never counts toward the collapse goal.
			if (weight == 0) element.elcollapserequired = 0;
			// One lower-age stage per remaining hit, at the following weight and sprite cell.
			// Example: weight 17, sprite 16, age 3 gives 17 (age 3), 18 (sprite 17, age 2) and 19
			// (sprite 18, age 1); only 17 is enabled, and all share detonate kind and sound.
			while (age > 1)
			{
				weight = weight + 1; sprite = sprite + 1;
				age = age - 1;
				element = InitDict(weight, sprite, detonate, age, false, false);
				element.elsound = sound;
			}
		}
		GameObject icePrefab = null;
		SpriteAnimatedTexture animatedTexture = null;
		// The sound group is read from the entry the loop built before InitDict registers weight
		// 33 again with sprite 32, so the group carries over; 71, 109 and 147 follow the same
		// pattern.
		sound = GetDictElement(33).elsound;
		element = InitDict(33, 32, 1, 3, true, false);
		element.elsound = sound;
		animatedTexture = ((SpriteAnimatedTexture)(element.elsprite.AddComponent("SpriteAnimatedTexture")));
		animatedTexture.StartAnimation(elTexX, elTexY, 32, 4, 10, true);
		// UpdateFromHashAndShow skips its hide and fade step for sprites carrying this tag.
		element.elsprite.tag = "nomerge";
		sound = GetDictElement(71).elsound;
		element = InitDict(71, 80, 1, 3, true, false);
		element.elsound = sound;
		animatedTexture = ((SpriteAnimatedTexture)(element.elsprite.AddComponent("SpriteAnimatedTexture")));
		animatedTexture.StartAnimation(elTexX, elTexY, 80, 4, 10, true);
		element.elsprite.tag = "nomerge";
		sound = GetDictElement(109).elsound;
		element = InitDict(109, 128, 1, 3, true, false);
		element.elsound = sound;
		animatedTexture = ((SpriteAnimatedTexture)(element.elsprite.AddComponent("SpriteAnimatedTexture")));
		animatedTexture.StartAnimation(elTexX, elTexY, 128, 4, 10, true);
		element.elsprite.tag = "nomerge";
		sound = GetDictElement(147).elsound;
		element = InitDict(147, 176, 1, 3, true, false);
		element.elsound = sound;
		animatedTexture = ((SpriteAnimatedTexture)(element.elsprite.AddComponent("SpriteAnimatedTexture")));
		animatedTexture.StartAnimation(elTexX, elTexY, 176, 4, 10, true);
		element.elsprite.tag = "nomerge";
		// Ice comes from a prefab rather than the sheet, gets a BoxCollider, detonate 2 and age 1,
		// and its "add" key makes SetBlock file it apart from the block at the same position.
		icePrefab = ((GameObject)(Resources.Load("Element/Ice_prefab")));
		weight = iceWeight;
		sprite = iceWeight;
		GameObject spriteObject = ((GameObject)(UnityEngine.Object.Instantiate(icePrefab)));
		element = InitDict(weight, sprite, spriteObject, 2, 1, true, true);
		element.elcollapserequired = 0;
		element.eladdkey = "add";
		artSprites = new int[92];
		artWeights = new int[92];
		string name = null;
		int count = 68;
		for (int i = 0; i < count; i++)
		{
			artWeights[RuntimeServices.NormalizeArrayIndex((System.Array)artWeights, i)] = 301 + i;
			artSprites[RuntimeServices.NormalizeArrayIndex((System.Array)artSprites, i)] = i;
		}
		for (int i = 0; i < count; i++)
		{
			name = layerName + "El" + (artWeights[RuntimeServices.NormalizeArrayIndex((System.Array)artWeights, i)] >= 0 ? "+" : string.Empty) + artWeights[RuntimeServices.NormalizeArrayIndex((System.Array)artWeights, i)];
			// Same name format as InitDict, e.g. layerName + "El+301".
			spriteObject = new Sprite(name, 2, 2, artMaterial, 8, 16, artSprites[RuntimeServices.NormalizeArrayIndex((System.Array)artSprites, i)], true, true, 0.25f, 0.25f);
			spriteObject.tag = "nomerge";
			// Artifacts get detonate 3 and age 1, are enabled, and never count toward the collapse
			// goal.
			element = InitDict(artWeights[RuntimeServices.NormalizeArrayIndex((System.Array)artWeights, i)], artSprites[RuntimeServices.NormalizeArrayIndex((System.Array)artSprites, i)], spriteObject, 3, 1, true, false);
			element.elcollapserequired = 0;
		}
		count = 24;
		// Weight 301 + i, so this group covers weights 369 to 392, while its sprite cells start
		// again at 0.
		for (int i = 68; i < count + 68; i++)
		{
			artWeights[RuntimeServices.NormalizeArrayIndex((System.Array)artWeights, i)] = 301 + i;
			artSprites[RuntimeServices.NormalizeArrayIndex((System.Array)artSprites, i)] = i - 68;
		}
		for (int i = 68; i < count + 68; i++)
		{
			name = layerName + "El" + (artWeights[RuntimeServices.NormalizeArrayIndex((System.Array)artWeights, i)] >= 0 ? "+" : string.Empty) + artWeights[RuntimeServices.NormalizeArrayIndex((System.Array)artWeights, i)];
			spriteObject = new Sprite(name, 2, 2, artMaterial3, 8, 4, artSprites[RuntimeServices.NormalizeArrayIndex((System.Array)artSprites, i)], true, true, 0.25f, 0.25f);
			spriteObject.tag = "nomerge";
			element = InitDict(artWeights[RuntimeServices.NormalizeArrayIndex((System.Array)artWeights, i)], artSprites[RuntimeServices.NormalizeArrayIndex((System.Array)artSprites, i)], spriteObject, 3, 1, true, false);
			element.elcollapserequired = 0;
		}
	}

	/// <summary>
	/// Names the object layerName + "El" + signed weight (7 gives "El+7", -2 gives "El-2"), passes
	/// it to InitElement, then sets sprite number, detonate kind, age and enabled flag on the
	/// returned Element.
	/// </summary>
	public virtual Element InitDict(int _elweight, int _elsprite, GameObject _spriteobject, int _eldetonate, int _elage, bool _elenable, bool _collider)
	{
		if (_collider) _spriteobject.AddComponent(typeof(BoxCollider));
		string name = layerName + "El" + (_elweight >= 0 ? "+" : string.Empty) + _elweight;
		_spriteobject.name = name;
		Element element = InitElement(_elweight, _spriteobject);
		element.elspritenum = _elsprite;
		element.eldetonate = _eldetonate;
		element.elage = _elage;
		element.elenable = _elenable;
		return element;
	}

	/// <summary>
	/// An artifact's Element sits under four keys, so each key pointing at it is removed before it
	/// is destroyed. The table is cloned because removing from a Hashtable while enumerating it
	/// makes the enumerator throw. Other elements are destroyed but their key is left for the
	/// caller to overwrite, as SetBlock does.
	/// </summary>
	public virtual void DeleteElement(Element el)
	{
		if (el.eldetonate == 3)
		{
			Element element = null;
			Hashtable elementsCopy = ((Hashtable)(elements.Clone()));
			foreach(string key in elementsCopy.Keys)
			{
				element = ((Element)(elements[key]));
				if (RuntimeServices.EqualityOperator(element, el)) elements.Remove(key);
			}
			el.Destruct();
		}
		else el.Destruct();
	}

	public virtual void SetBlock(Vector2 pos, Element val, bool destruct)
	{
		// Elements with different add keys at the same position occupy separate entries.
		string key = val.eladdkey + GetKey(pos);
		if (destruct)
		{
			Element existing = ((Element)(elements[key]));
			// For an artifact occupant this clears all four of its cells, not only this key.
			if (existing != null) DeleteElement(existing);
		}
		HashAdd(elements, key, val);
	}

	public override void SetElement(Vector2 pos, Element val, bool destruct)
	{
		SetBlock(pos, val, destruct);
		if (val.eldetonate == 3)
		{
			// The same Element object goes into each area cell, which DeleteElement and
			// GetWeightHash rely on.
			for (int i = 0; i < artArea.Length; i++) SetBlock(pos + artArea[i], val, destruct);
		}
	}

	public override bool GetElementRawBrake(string key)
	{
		Element element = GetRawElement(key);
		// True only for a present, non-empty element whose detonate kind is neither 0 nor 2, e.g.
		// plain blocks (1) and artifacts (3).
		if (element != null && element.elweight != 0) if (element.eldetonate == 0 || element.eldetonate == 2) return false; else return true; else return false;
	}

	public virtual bool GetElementFreeze(Vector2 pos, string addkey)
	{
		// Looks one step up in y under the given add key; the cell counts as frozen when that
		// weight is the ice weight.
		int weight = GetElementWeight(pos + new Vector2(0, 1), addkey);
		if (weight == iceWeight) return true; else return false;
	}

	public override void UpdateFromHashAndShow()
	{
		GameObject sprite = null;
		Vector2 pos;
		int weight = 0;
		Element element = null;
		UnityScript.Lang.Array claimedCells = new UnityScript.Lang.Array();
		// Board positions are 1-based. The list claimedCells holds cells already claimed by a
		// drawn artifact, so an artifact is drawn once and not again from the cells it covers.
		for (int row = Mathf.CeilToInt(bodysize.y) - 1; row >= 0; row--)
		{
			for (int column = 0; column < bodysize.x; column++)
			{
				pos = new Vector2(column + 1, row + 1);
				// An empty add key reads only entries filed without a prefix, so ice under "add"
				// is not drawn here.
				weight = GetElementWeight(pos, string.Empty);
				element = GetDictElement(weight);
				// Rows run from the highest y down and columns from low x up, so the first
				// artifact cell met is its anchor; it and its three area cells are claimed and the
				// others are skipped when reached.
				if (element.eldetonate == 3)
				{
					if (!((IList)claimedCells).Contains(pos))
					{
						claimedCells.Add(pos);
						for (int i = 0; i < artArea.Length; i++) claimedCells.Add(pos + artArea[RuntimeServices.NormalizeArrayIndex((System.Array)artArea, i)]);
						sprite = DrawElement(pos, weight, false);
						if (sprite)
						{
							if (sprite.tag == "nomerge") continue;
							(((FaderShower)(GlSingleton.I().Get("FaderShower")))).StartCoroutine_Auto((((FaderShower)(GlSingleton.I().Get("FaderShower")))).Show(sprite, 1, 0.5f));
						}
					}
				}
				else
				{
					sprite = DrawElement(pos, weight, false);
					// Plain block sprites have their renderer turned off here, before Merge(3)
					// runs.
					if (sprite)
					{
						if (sprite.tag == "nomerge") continue;
						sprite.renderer.enabled = false;
					}
				}
			}
		}
		claimedCells.Clear();
		// Merge runs once after every cell is drawn, then both anchors fade in.
		Merge(3);
		(((FaderShower)(GlSingleton.I().Get("FaderShower")))).StartCoroutine_Auto((((FaderShower)(GlSingleton.I().Get("FaderShower")))).Show(elAnchor, 1, 0.5f));
		(((FaderShower)(GlSingleton.I().Get("FaderShower")))).StartCoroutine_Auto((((FaderShower)(GlSingleton.I().Get("FaderShower")))).Show(textAnchor, 1, 0.5f));
	}

	/// <summary>
	/// Returns null for a missing or empty cell, yet Merge still runs when merge is set.
	/// </summary>
	public override GameObject DrawElement(Vector2 pos, string addkey, bool merge)
	{
		Element element = GetElement(pos, addkey);
		GameObject sprite = null;
		if (element != null && element.elweight != 0)
		{
			sprite = CreateSprite(elAnchor, pos, addkey);
			GameObject text = DrawText(pos, addkey);
			BlockInGame block;
			// Ice and its label go 1.5 lower on z so they do not share depth with the block drawn
			// at the same cell.
			if (element.eldetonate == 2)
			{
				Vector3 spritePos = sprite.transform.localPosition;
				spritePos.z -= 1.5f;
				sprite.transform.localPosition = spritePos;
				if (text)
				{
					Vector3 labelPos = text.transform.localPosition;
					labelPos.z -= 1.5f;
					text.transform.localPosition = labelPos;
				}
			}
			block = ((BlockInGame)(sprite.AddComponent("BlockInGame")));
			block.Do(this, element, pos);
			if (element.eldetonate == 3) sprite.AddComponent("ArtifactLiberty");
		}
		if (merge) Merge(3);
		return sprite;
	}

	/// <summary>
	/// Unlike DrawElement, the sprite starts at startPos, becomes the element's elsprite, and
	/// iTween moves it to the cell over 0.5 s; no BlockInGame or label is added.
	/// </summary>
	public override GameObject FlyElement(Vector2 pos, string addkey, bool merge, Vector3 startPos)
	{
		Element element = GetElement(pos, addkey);
		GameObject sprite = null;
		if (element != null && element.elweight != 0)
		{
			sprite = CreateAloneSpriteXY(elAnchor, startPos, element.elweight);
			element.elsprite = sprite;
			Vector3 target = GetXYObject(Vector3.zero, pos);
			// Ice starts 3 lower on z and lands 1.5 lower than the cell position, the depth
			// DrawElement gives it.
			if (element.eldetonate == 2)
			{
				Vector3 spritePos = sprite.transform.localPosition;
				spritePos.z -= 3;
				sprite.transform.localPosition = spritePos;
				target.z = target.z - 1.5f;
			}
			iTween.moveTo(sprite, new Boo.Lang.Hash{{"time", 0.5f}, {"position", target}, {"transition", "easeOutSine"}});
		}
		if (merge) Merge(3);
		return sprite;
	}

	/// <summary>
	/// Only kinds with nonzero elcollapserequired advance the count; InitLayer sets 0 for the empty
	/// element, ice and artifacts. The end check runs on every call.
	/// </summary>
	public override void CollapseInc(int _elweight)
	{
		Element element = GetDictElement(_elweight);
		if (element.elcollapserequired != 0)
		{
			elCollapseCount = elCollapseCount + 1;
			Msg.Call("SetPiecesBar");
		}
		CheckEndLevel();
	}

	/// <summary>
	/// Does nothing while the timer is off. Without BlocksRequired the level completes at once;
	/// otherwise it completes at the goal, and BlockButterfly is sent when exactly one block
	/// remains (goal 10, count 9).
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

	/// <summary>
	/// Builds a standalone sprite for the blast, 0.01 lower on z and named with "_exp", with an
	/// AudioSource that does not play on awake. Artifacts get FlyArtifact and sit 3 lower; the rest
	/// get Detonate with a sound name.
	/// </summary>
	public override GameObject DrawElementForExplode(Vector2 pos, int _elweight, int _epicentreWeight)
	{
		GameObject sprite = DrawAloneElement(pos, _elweight, false);
		AudioSource audioSource;
		Element element;
		FlyArtifact flyArtifact;
		Detonate detonate;
		int age;
		string soundSuffix;
		Vector3 spritePos = sprite.transform.localPosition;
		spritePos.z -= 0.01f;
		sprite.transform.localPosition = spritePos;
		sprite.name = sprite.name + "_exp";
		audioSource = ((AudioSource)(sprite.AddComponent("AudioSource")));
		audioSource.playOnAwake = false;
		element = GetDictElement(_elweight);
		if (element.eldetonate == 3)
		{
			spritePos = sprite.transform.localPosition;
			spritePos.z -= 3;
			sprite.transform.localPosition = spritePos;
			flyArtifact = ((FlyArtifact)(sprite.AddComponent("FlyArtifact")));
			flyArtifact.currentlayer = this;
			flyArtifact.elweight = _elweight;
		}
		else
		{
			if (element.eldetonate == 2)
			{
				spritePos = sprite.transform.localPosition;
				spritePos.z -= 1.5f;
				sprite.transform.localPosition = spritePos;
			}
			detonate = ((Detonate)(sprite.AddComponent("Detonate")));
			detonate.currentlayer = this;
			detonate.elweight = _elweight;
			detonate.soundManager = "ExplodeBlockSoundManager";
			if (_elweight == iceWeight) detonate.sndName = "BlockIceExplodeSound";
			else
			{
				age = element.elage;
				// Age 1 means this hit clears the block, so it explodes; higher ages crack.
				// Example: elsound 2 and age 3 give "Block2CrackSound".
				if (age == 1) soundSuffix = "ExplodeSound"; else soundSuffix = "CrackSound";
				detonate.sndName = "Block" + element.elsound + soundSuffix;
			}
		}
		return sprite;
	}

	/// <summary>
	/// Changes a live element in place by copying fields from the entry at elweight, so every key
	/// referencing it sees the change. The sprite is renamed, loses its frame animation, and gets
	/// UVs for dictElement.elspritenum on the sheet grid.
	/// </summary>
	public virtual void TransformElement(Vector2 pos, Element el, int elweight)
	{
		Element dictElement = GetDictElement(elweight);
		el.elweight = dictElement.elweight;
		el.elenable = dictElement.elenable;
		el.elage = dictElement.elage;
		el.eldetonate = dictElement.eldetonate;
		el.elcollapserequired = dictElement.elcollapserequired;
		el.eladdkey = dictElement.eladdkey;
		if (el.elsprite)
		{
			string name = layerName + "El" + (el.elweight >= 0 ? "+" : string.Empty) + el.elweight;
			el.elsprite.name = name;
			SpriteAnimatedTexture animatedTexture = (SpriteAnimatedTexture)(el.elsprite.GetComponent("SpriteAnimatedTexture"));
			if (animatedTexture) UnityEngine.Object.Destroy(animatedTexture);
			ElementID elementId = (ElementID)(el.elsprite.GetComponent("ElementID"));
			if (elementId) elementId.elweight = el.elweight;
			SpriteMesh spriteMesh = (SpriteMesh)(el.elsprite.GetComponent("SpriteMesh"));
			Material material = el.elsprite.renderer.material;
			Vector2 texelSize = new Vector2(0, 0);
			// Texel size stays zero when the material has no main texture.
			if (material && material.mainTexture) texelSize = new Vector2(1f / material.mainTexture.width, 1f / material.mainTexture.height);
			Vector2[] uv = Sprite.GetTexUV(texelSize, _elTexX, _elTexY, dictElement.elspritenum);
			spriteMesh.CreateMesh(uv);
		}
		DrawText(pos, el.eladdkey);
		Merge(3);
	}

	/// <summary>
	/// Returns the hits left after this one. It returns -1 for an empty cell and 0 when this hit
	/// clears the block. A surviving block moves to weight + 1, the next crack stage built in
	/// InitLayer.
	/// </summary>
	public virtual int KnockBlock(Vector2 pos, string addkey)
	{
		int hitsLeft = -1;
		Element element = GetElement(pos, addkey);
		int weight = GetElementWeight(pos, addkey);
		if (weight != 0)
		{
			int age = element.elage;
			// Example: weight 17 at age 3 becomes weight 18 (age 2, sprite 17) and 2 is returned;
			// at age 1 nothing changes and 0 is returned.
			if (age > 1) TransformElement(pos, element, weight + 1);
			hitsLeft = age - 1;
		}
		return hitsLeft;
	}

	/// <summary>
	/// Maps keys to weights, listing each artifact once under its anchor key. Hashtable order is
	/// arbitrary, so from whichever cell comes first it steps left, then up, while the neighbour
	/// holds the same Element. From anchor + (1,-1): left is anchor + (0,-1), a match, and up from
	/// there is the anchor.
	/// </summary>
	public override Hashtable GetWeightHash()
	{
		Hashtable weights = new Hashtable();
		UnityScript.Lang.Array reported = new UnityScript.Lang.Array();
		Element element = null;
		Vector2 anchor;
		Element neighbour = null;
		string cellKey = null;
		foreach(string key in elements.Keys)
		{
			element = (Element)(elements[key]);
			if (element.eldetonate == 3)
			{
				if (!((IList)reported).Contains(element))
				{
					reported.Add(element);
					anchor = GetXY(key);
					cellKey = GetKey(anchor + new Vector2(- 1, 0));
					if (elements.Contains(cellKey))
					{
						neighbour = (Element)(elements[cellKey]);
						if (RuntimeServices.EqualityOperator(neighbour, element)) anchor += new Vector2(- 1, 0);
					}
					cellKey = GetKey(anchor + new Vector2(0, 1));
					if (elements.Contains(cellKey))
					{
						neighbour = (Element)(elements[cellKey]);
						if (RuntimeServices.EqualityOperator(neighbour, element)) anchor += new Vector2(0, 1);
					}
					cellKey = GetKey(anchor);
					weights.Add(cellKey, ((Element)(elements[cellKey])).elweight);
				}
			}
			else weights.Add(key, ((Element)(elements[key])).elweight);
		}
		reported.Clear();
		return weights;
	}

	/// <summary>
	/// Destroys each defElements value that converts to true, empties the table, then runs the base
	/// clear with the same merge flag.
	/// </summary>
	public override void LayerClearArea(bool _merge)
	{
		foreach(object key in defElements.Keys)
		{
			if (RuntimeServices.ToBool(defElements[key]))
			{
				UnityEngine.Object.Destroy(((UnityEngine.Object)(defElements[key])));
			}
		}
		defElements.Clear();
		base.LayerClearArea(_merge);
	}

	public override void Main()
	{
	}

}
