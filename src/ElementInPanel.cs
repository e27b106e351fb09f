/*
 * A panel entry that spawns a brush of weight elweight at its own position when clicked, and
 * scrolls the panel when dragged vertically. StartBrush repeats the click without sound, and
 * DragBrush repeats the drag, for calls by name such as ElementBrush's SendMessage.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class ElementInPanel : MonoBehaviour
{
	
	public int elweight;
	public LayerBody targetlayer;
	public bool draging = false;
	
	// Called from the mouse
	public void OnMouseDown ()
	{
		GlSingleton glsingleton =  GlSingleton.I();
		// After a drag, the next press only clears draging and spawns nothing.
		if (!(draging)) 
		{
			(((SoundUtils)GlSingleton.I().Get("SoundUtils"))).PlaySound(gameObject, "ButtonClickSound");
			Vector3 pos = transform.position;
			glsingleton.GetGA().GetBrush(targetlayer, pos, elweight);
		} 
		else 
		{
			draging = false;
		}
	}
	
	public void StartBrush ()
	{
		GlSingleton glsingleton =  GlSingleton.I();
		if (!(draging)) 
		{
			Vector3 pos = transform.position;
			glsingleton.GetGA().GetBrush(targetlayer, pos, elweight);
		} 
		else 
		{
			draging = false;
		}
	}
	
	// Called from the mouse
	public void OnMouseDrag ()
	{
		float f = Input.GetAxis("Mouse Y");
		
		if (f != 0) 
		{
			// Sends the vertical mouse movement so the panel scrolls.
			Msg.Call("PanelDrag", f);
			draging = true;
		}
		
	}
	
	public void DragBrush ()
	{
		float f = Input.GetAxis("Mouse Y");
		
		if (f != 0) 
		{
			Msg.Call("PanelDrag", f);
			draging = true;
		}
		
	}
	
	public void Main ()
	{
	}
	
}
