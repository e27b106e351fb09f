/*
 * Places the object at the mouse, zoffset units in front of the shared camera. It is shifted
 * sideways by xoffset in viewport units, where 0.435 is 43.5% of the screen width, and to the left
 * when inv is set.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class Cursor_HO : MonoBehaviour
{
	
	public float xoffset = 0.435f;
	public float zoffset = 2f;
	public bool inv = false;
	public Vector3 pos;
	
	public void Update ()
	{
		Camera camera = ((Camera)(GlSingleton.I().Get("Camera")));
		pos = camera.ScreenToViewportPoint(Input.mousePosition);
		pos.z = zoffset;
		if (inv) 
		{
			pos.x = pos.x - xoffset;
		}
		else 
		{
			pos.x = pos.x + xoffset;
		}
		
		gameObject.transform.position = camera.ViewportToWorldPoint(pos);
	}
	
	public void Main ()
	{
	}
	
}
