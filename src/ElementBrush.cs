/*
 * A brush that follows the cursor and paints elements of weight elweight into targetlayer's grid.
 * Start registers it as "ElementBrush" in GlSingleton. The scroll wheel swaps it for a brush of
 * another weight, a click outside the grid is passed to whatever lies under the cursor, and
 * dragging paints cell by cell.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class ElementBrush : MonoBehaviour
{
	
	public int elweight;
	public LayerBody targetlayer;
	private Camera cam;
	private Vector2 lastvCR;
	private bool deladd = false;
	
	// Use this for initialization
	public void Start ()
	{
		cam  = ((Camera)(GlSingleton.I().Get("Camera")));
		GlSingleton.I().ReReg("ElementBrush", this);
	}
	
	
	public void Update ()
	{
		
		Vector3 v = cam.ScreenToWorldPoint(Input.mousePosition);
		float a = Input.GetAxis("Mouse ScrollWheel");
		
		if (a != 0) 
		{
			// Takes a new weight from the wheel, creates a replacement brush and stops this one's
			// tweens before destroying it.
			elweight = GlSingleton.I().GetGA().GetWheelWeight(targetlayer, elweight, a);
			GlSingleton.I().GetGA().GetBrush(targetlayer, v, elweight);
			iTween.stop(gameObject);
			UnityEngine.Object.Destroy(gameObject);
		} 
		else 
		{
			v.z = transform.position.z;
			transform.position = v;
		}
		
	}
	
	public void DestroyBrush ()
	{
		UnityEngine.Object.Destroy(gameObject);
	}
	
	public void OnMouseDown ()
	{
		GlSingleton glsingleton =  GlSingleton.I();
		(((SoundUtils)(GlSingleton.I().Get("SoundUtils")))).PlaySound(gameObject, "ButtonClickSound");
		Vector3 v = transform.localPosition;
		Vector2 vcr = targetlayer.GetCRObject(v);
		
		// Outside the grid, the objects under the cursor receive StartBrush, so clicking a panel
		// entry picks that entry's brush instead.
		if (!(targetlayer.ValidXY(vcr))) 
		{
			iTween.stop(gameObject);
			RaycastHit[] rHits =  null;
			rHits = Physics.RaycastAll(cam.ScreenPointToRay(Input.mousePosition));
			
			for (int i = 0, count = rHits.Length; i < count; i++) 
			{
				RaycastHit vHit = rHits[i];
				GameObject vgo = vHit.collider.gameObject;
				
				if (vgo) 
				{
					vgo.SendMessage("StartBrush", null, SendMessageOptions.DontRequireReceiver);
				}
				
			}
			UnityEngine.Object.Destroy(gameObject);
		}
		
	}
	
	public IEnumerator OnMouseDrag ()
	{
		GlSingleton glsingleton = GlSingleton.I();
		Vector2 vcr = targetlayer.GetCRObject(transform.localPosition);
		
		// Paints only when the cell has changed, or when deladd allows another pass on the same
		// cell.
		if ((vcr != lastvCR || deladd) && targetlayer.ValidXY(vcr)) 
		{
			if (elweight == 0) 
			{
				// At weight 0, a cell with no "add" weight gets an element with an empty key.
				// Otherwise the cell gets the "add" key, and deladd is set after 0.5 s so the same
				// cell can be handled again.
				if (targetlayer.GetElementWeight(vcr, "add") == 0) 
				{
					deladd = false;
					glsingleton.GetGA().CreateElement(targetlayer, vcr, string.Empty, 0);
				} 
				else 
				{
					glsingleton.GetGA().CreateElement(targetlayer, vcr, "add", 0);
					// Set before the wait, so drags over this cell during the wait are skipped.
					lastvCR = vcr;
					yield return new WaitForSeconds(0.5f);
					deladd = true;
				}
			} 
			else 
			{
				deladd = false;
				Element el = targetlayer.GetDictElement(elweight);
				glsingleton.GetGA().CreateElement(targetlayer, vcr, el.eladdkey, elweight);
			}
			
			lastvCR = vcr;
		}
		
	}
	
	public void Main ()
	{
	}
	
}
