/*
 * Defines a border layer that fills its base layer's element dictionary from two parallel tables,
 * one of sprite indices and one of weights, and then draws border objects on demand. The
 * constructor sets up the material, the texture grid size and the tables, and copies them into the
 * base fields, so InitLayer can then register each weight–sprite pair. DrawElement adds a
 * BorderInGame component to each drawn border, and a Mother component when the weight is in
 * bordersMother. ShowText builds labels for elements that lack text and merges them.
 */
using Runtime = Boo.Lang.Runtime;
using Boo.Lang;
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class LayerBorders : LayerBody
{
	public Material _elMaterial;

	public int _elTexX;

	public int _elTexY;

	/// <summary>
	/// Paired by index with elWeights, so both arrays must keep the same length.
	/// </summary>
	public int[] elSprites;

	public int[] elWeights;

	/// <summary>
	/// Weights that get a Mother component when drawn.
	/// </summary>
	public int[] bordersMother;

	public LayerBorders(string lname, Vector2 _bodysize, GameObject _anchor, float _elementsize, Hashtable _eldict, bool _text, int _textpos) : base(lname, _bodysize, _anchor, _elementsize, _eldict, _text, _textpos)
	{
		// The material comes from a shared registry under the key "ElementMaterial".
		this._elMaterial = (Material)Runtime.RuntimeServices.Coerce(GlSingleton.I().Get("ElementMaterial"), typeof(Material));
		this._elTexX = 16;
		this._elTexY = 16;
		this.elSprites = new int[]
		{
			192,
			193,
			194,
			195,
			196,
			197,
			198,
			199,
			208,
			209,
			210,
			211,
			212,
			213,
			214,
			215,
			224,
			225,
			226,
			227,
			228,
			229,
			230,
			231,
			240,
			241,
			242,
			243,
			244,
			245,
			246,
			247
		};
		this.elWeights = new int[]
		{
			0,
			-1,
			-2,
			-3,
			-4,
			-5,
			-6,
			-7,
			-8,
			-9,
			-10,
			-11,
			-12,
			-13,
			-14,
			-15,
			-16,
			-17,
			-18,
			-19,
			-20,
			-21,
			-22,
			-23,
			-24,
			-25,
			-26,
			-27,
			-28,
			-29,
			-30,
			-31
		};
		this.bordersMother = new int[]
		{
			-3,
			-4,
			-8,
			-17,
			-24,
			-25,
			-26,
			-29,
			-30
		};
		// InitLayer and DrawElement read these base fields, not the underscored copies.
		this.elMaterial = this._elMaterial;
		this.elTexX = this._elTexX;
		this.elTexY = this._elTexY;
	}

	public void InitLayer()
	{
		// The whole sheet texture is taken from the material, so InitLayer must run after the
		// constructor.
		this.alltex = (Texture2D)Runtime.RuntimeServices.Coerce(this.elMaterial.mainTexture, typeof(Texture2D));
		int i = 0;
		while (i < this.elWeights.Length)
		{
			// Weight -1 is the only entry registered with a final argument of false; every other
			// weight passes true.
			bool hasSprite = this.elWeights[Runtime.RuntimeServices.NormalizeArrayIndex(this.elWeights, i)] != -1;
			if (hasSprite)
			{
				base.InitDict(this.elWeights[Runtime.RuntimeServices.NormalizeArrayIndex(this.elWeights, i)], this.elSprites[Runtime.RuntimeServices.NormalizeArrayIndex(this.elSprites, i)], -1, 1, true, true);
			}
			else
			{
				base.InitDict(this.elWeights[Runtime.RuntimeServices.NormalizeArrayIndex(this.elWeights, i)], this.elSprites[Runtime.RuntimeServices.NormalizeArrayIndex(this.elSprites, i)], -1, 1, true, false);
			}
			i = checked(i + 1);
		}
	}

	public override GameObject DrawElement(Vector2 pos, string addkey, bool merge)
	{
		Element element = this.GetElement(pos, addkey);
		GameObject borderObject = null;
		// Weight -1 gets no object, so this method can return null.
		bool hasSprite = element.elweight != -1;
		if (hasSprite)
		{
			borderObject = this.CreateSprite(this.elAnchor, pos, addkey);
			BorderInGame borderInGame = borderObject.AddComponent("BorderInGame") as BorderInGame;
			borderInGame.pos = pos;
		}
		this.DrawText(pos, addkey);
		// Mother is added only when a border was created, so every weight in bordersMother must
		// differ from -1; a weight of -1 there would leave borderObject null and fail here.
		bool isMother = Runtime.RuntimeServices.op_Member(element.elweight, this.bordersMother);
		if (isMother)
		{
			Mother mother = borderObject.AddComponent("Mother") as Mother;
			mother.pos = pos;
		}
		bool doMerge = merge;
		if (doMerge)
		{
			// Merging runs after the border and its text are set up.
			this.Merge(3);
		}
		return borderObject;
	}

	public override void ShowText()
	{
		// A Unity object tests false when it is null or destroyed, so without a text anchor
		// nothing is shown.
		bool hasTextAnchor = this.textAnchor;
		if (hasTextAnchor)
		{
			this.textLabel = true;
			this.textAnchor.SetActiveRecursively(true);
			IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.elements.Keys);
			while (enumerator.MoveNext())
			{
				string s = (string)Runtime.RuntimeServices.Coerce(enumerator.Current, typeof(string));
				Element element = (Element)Runtime.RuntimeServices.Coerce(this.elements[s], typeof(Element));
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, s);
				bool hasAddkey = element.eladdkey != string.Empty;
				string key;
				if (hasAddkey)
				{
					// Replace removes every occurrence of the addkey, which gives the base key
					// that GetXY parses into a position.
					key = s.Replace(element.eladdkey, string.Empty);
					UnityScript.Lang.UnityRuntimeServices.Update(enumerator, s);
				}
				else
				{
					key = s;
					UnityScript.Lang.UnityRuntimeServices.Update(enumerator, s);
				}
				// Labels are built only for elements whose eltext flag is false.
				bool needsLabel = !element.eltext;
				if (needsLabel)
				{
					Vector2 xY = this.GetXY(key);
					this.CreateText(this.textAnchor, xY, element.eladdkey);
				}
			}
			this.textMeshMergerUpd.Do();
			GameObject labelAnchor = this.textAnchor;
			// The labels end up active only if the element anchor is active.
			bool active = this.elAnchor.active;
			labelAnchor.SetActiveRecursively(active);
		}
	}

	public override void Main()
	{
	}
}
