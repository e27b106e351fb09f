/*
 * Removes one block from its LayerBlocks in reaction to four messages sent through Msg to its
 * GameObject, each of which starts a coroutine delayed in proportion to the block's distance from
 * the epicentre. Do must run first to supply the layer, element and grid position. Blocks whose
 * eldetonate is 3 or whose pos is in defElements are left alone. On removal the block sets
 * iExplode and unregisters, raises the layer's collapse count by its weight and moves the old
 * sprite and text to z -1. After a wait it has GlSingleton's game object create a new element at
 * pos from eladdkey.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BlockInGame : MonoBehaviour
{
	/// <summary>
	/// Set by Do; it must be a LayerBlocks, or the cast in Do throws.
	/// </summary>
	public LayerBlocks currentlayer;
	public Element el;
	public Vector2 pos;
	/// <summary>
	/// Set once removal is committed; every handler checks it, so later messages do nothing.
	/// </summary>
	public bool iExplode = false;
	/// <summary>
	/// Seconds of delay per unit of epicentreDistance; at distance 3 the block waits 0.36 s, so a
	/// blast spreads outward.
	/// </summary>
	public float waitForExplode = 0.12f;
	public float waitForClear = 0.5f;
	public float waitForDisperse = 0.3f;
	public float waitForDisperseClear = 2f;

	public void OnEnable() 
	{
		// Handlers call OnDisable themselves once they commit, so a removed block stops receiving
		// these messages.
		Msg.AddListener(gameObject, "Explode", new MsgDelegate1(Explode));
		Msg.AddListener(gameObject, "FullExplode", new MsgDelegate1(FullExplode));
		Msg.AddListener(gameObject, "Disperse", new MsgDelegate1(Disperse));
		Msg.AddListener(gameObject, "DisperseAround", new MsgDelegate1(DisperseAround));
	}

	public void OnDisable() 
	{
		Msg.RemoveListener(gameObject, "Explode", new MsgDelegate1(Explode));
		Msg.RemoveListener(gameObject, "FullExplode", new MsgDelegate1(FullExplode));
		Msg.RemoveListener(gameObject, "Disperse", new MsgDelegate1(Disperse));
		Msg.RemoveListener(gameObject, "DisperseAround", new MsgDelegate1(DisperseAround));
	}
	
	public void Do(LayerBody _currentlayer, Element _el, Vector2 _pos)
	{
		currentlayer = (LayerBlocks)_currentlayer;
		el = _el;
		pos = _pos;
	}
	
	public void Explode(object ed)
	{
		StartCoroutine(DoExplode((ExplodeData)ed));
	}
	
	public IEnumerator DoExplode(ExplodeData ed)
	{
		if (!iExplode)
		{
			if ((el.eldetonate == 3) || ((currentlayer as LayerBlocks).defElements.ContainsKey(pos)))
			{
			}
			else
			{
				float deltaTime = (ed.epicentreDistance * waitForExplode);
				yield return new WaitForSeconds(deltaTime);
				
				// Checked again after the wait, because another message may have removed the block
				// in the meantime.
				if (!iExplode)
				{
					currentlayer.DrawElementForExplode(pos, el.elweight, ed.epicentreWeight);
					// Only a KnockBlock result of 0 goes on to remove the block. Any other result
					// leaves iExplode false and the listeners registered, so a later message can
					// hit it again.
					int result = currentlayer.KnockBlock(pos, el.eladdkey);
					if (result == 0)
					{
						if (!iExplode)
						{
							iExplode = true;
							OnDisable();
							currentlayer.CollapseInc(el.elweight);
							if (el.elsprite)
							{
								int v;
								Vector3 vSplrite;
								vSplrite = el.elsprite.transform.position;
								// The old sprite and text stay at z -1 for waitForClear seconds
								// before the cell is rebuilt.
								vSplrite.z =  v = -1;
								el.elsprite.transform.position = vSplrite;
							}
							if (el.eltext)
							{
								Vector3 vText;
								int vT;
								vText = el.eltext.transform.position;
								vText.z = vT = -1;
								el.eltext.transform.position = vText;
							}
							yield return new WaitForSeconds(waitForClear);
							// Rebuilds the cell at pos from eladdkey once the old visuals have
							// been shown long enough.
							GlSingleton.I().GetGA().CreateElement(currentlayer, pos, el.eladdkey, 0);
						}
					}
				}
			}
		}
	}

	public void FullExplode(object ed)
	{
		StartCoroutine(DoFullExplode((ExplodeData)ed));
	}

	public IEnumerator DoFullExplode(ExplodeData ed)
	{
		if (!iExplode)
		{
			if ((el.eldetonate == 3) || ((currentlayer as LayerBlocks).defElements.ContainsKey(pos)))
			{
			}
			else
			{
				// Unlike Explode, this commits before the delay and never calls KnockBlock, so the
				// block is always removed.
				iExplode = true;
				OnDisable();
				float deltaTime = (ed.epicentreDistance * waitForExplode);
				yield return new WaitForSeconds(deltaTime);

				currentlayer.DrawElementForExplode(pos, el.elweight, ed.epicentreWeight);
				currentlayer.CollapseInc(el.elweight);
				if (el.elsprite)
				{
					int v;
					Vector3 vSplrite;
					vSplrite = el.elsprite.transform.position;
					vSplrite.z =  v = -1;
					el.elsprite.transform.position = vSplrite;
				}
				if (el.eltext)
				{
					Vector3 vText;
					int vT;
					vText = el.eltext.transform.position;
					vText.z = vT = -1;
					el.eltext.transform.position = vText;
				}
				yield return new WaitForSeconds(waitForClear);
				GlSingleton.I().GetGA().CreateElement(currentlayer, pos, el.eladdkey, 0);
			}
		}
	}
	
	public void Disperse(object ed)
	{
		StartCoroutine(DoDisperse((ExplodeData)ed));
	}	

	public IEnumerator DoDisperse(ExplodeData ed)
	{
		if (!iExplode)
		{
			if ((el.eldetonate == 3) || ((currentlayer as LayerBlocks).defElements.ContainsKey(pos)))
			{
			}
			else
			{
				iExplode = true;
				OnDisable();
				// Uses the disperse step, so at distance 2 the delay is 0.6 s.
				float deltaTime = (ed.epicentreDistance * waitForDisperse);
				yield return new WaitForSeconds(deltaTime);
				
				GameObject o = null;
				// A standalone copy of the element is drawn, moved 0.01 lower in z, tagged
				// "nomerge" and given a Disperse component. The cell is rebuilt only after
				// waitForDisperseClear, 2 s by default.
				o = currentlayer.DrawAloneElement(pos, el.elweight, false);
				float z = o.transform.localPosition.z - 0.01f;
				Vector3 v = o.transform.localPosition;
				v.z = z;
				o.transform.localPosition = v;
				o.tag = "nomerge";
				o.AddComponent("Disperse");
				currentlayer.CollapseInc(el.elweight);
				if (el.elsprite)
				{
					int v1;
					Vector3 vSplrite;
					vSplrite = el.elsprite.transform.position;
					vSplrite.z =  v1 = -1;
					el.elsprite.transform.position = vSplrite;
				}
				if (el.eltext)
				{
					Vector3 vText;
					int vT;
					vText = el.eltext.transform.position;
					vText.z = vT = -1;
					el.eltext.transform.position = vText;
				}
				yield return new WaitForSeconds(waitForDisperseClear);
				GlSingleton.I().GetGA().CreateElement(currentlayer, pos, el.eladdkey, 0);
			}
		}
	}

	public void DisperseAround(object ed)
	{
		StartCoroutine(DoDisperseAround((ExplodeData)ed));
	}	

	public IEnumerator DoDisperseAround(ExplodeData ed)
	{
		if (!iExplode)
		{
			if ((el.eldetonate == 3) || ((currentlayer as LayerBlocks).defElements.ContainsKey(pos)))
			{
			}
			else
			{
				iExplode = true;
				OnDisable();
				float deltaTime = (ed.epicentreDistance * waitForDisperse);
				yield return new WaitForSeconds(deltaTime);

				GameObject o = null;
				o = currentlayer.DrawAloneElement(pos, el.elweight, false);
				float z = o.transform.localPosition.z - 0.01f;
				Vector3 v = o.transform.localPosition;
				v.z = z;
				o.transform.localPosition = v;
				// For eldetonate 2 the copy sits another 1.5 lower, at 1.51 below its drawn z in
				// total.
				if (el.eldetonate == 2)
				{
					float zMove = o.transform.localPosition.z -1.5f;
					Vector3 vMove = o.transform.localPosition;
					vMove.z = zMove;
					o.transform.localPosition = vMove;
				}
				o.tag = "nomerge";
				// The copy is set to change to green when its motion ends.
				global::DisperseAround dAround = (global::DisperseAround)o.AddComponent("DisperseAround");
				dAround.changeColorInEnd = true;
				dAround.changeColor = Color.green;
				
				currentlayer.CollapseInc(el.elweight);
				if (el.elsprite)
				{
					int v1;
					Vector3 vSplrite;
					vSplrite = el.elsprite.transform.position;
					vSplrite.z =  v1 = -1;
					el.elsprite.transform.position = vSplrite;
				}
				if (el.eltext)
				{
					Vector3 vText;
					int vT;
					vText = el.eltext.transform.position;
					vText.z = vT = -1;
					el.eltext.transform.position = vText;
				}
				yield return new WaitForSeconds(waitForDisperseClear);
				GlSingleton.I().GetGA().CreateElement(currentlayer, pos, el.eladdkey, 0);
			}
		}
	}
}
