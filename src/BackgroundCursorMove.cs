/*
 * Moves the object opposite to the mouse. X spans ±deltaOffs across the screen width, and Y uses a
 * 1.5 factor and a -0.625 shift.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class BackgroundCursorMove : MonoBehaviour
{
	
	public float deltaOffs = 0.5f;
	private float xdelta = 0;
	private float ydelta = 0;
	
	public void Start ()
	{
		xdelta = 2 * deltaOffs / Screen.width;
		ydelta = 1.5f  * deltaOffs / Screen.height;
	}
	
	public void Update ()
	{
		Vector2 pos = Input.mousePosition;
		// With deltaOffs 0.5, the left screen edge gives -0.5 and the right edge 0.5, before
		// negation.
		float fle = pos.x * xdelta - deltaOffs;
		float ftop = pos.y * ydelta - deltaOffs;
		float fn = fle * -1;
		Vector3 lp = gameObject.transform.localPosition;
		lp.x = fn;
		gameObject.transform.localPosition = lp;
		fn = ftop * -1 - 0.625f;
		lp = gameObject.transform.localPosition;
		lp.y = fn;
		gameObject.transform.localPosition  = lp;
	}
	
	public void Main ()
	{
	}
	
}
