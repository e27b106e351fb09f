/*
 * Hides the system cursor while enabled and, on each GUI pass, moves this object to the mouse's
 * offset and clamped viewport position, mapped to world space at depth zoffset.
 */
using UnityEngine;

[System.Serializable]
public class Cursor_Move : MonoBehaviour
{
	public float xoffset = 0f;
	public float yoffset = 0f;
	public float zoffset = 2f;
	
	private Camera cam;
	private Vector3 v;
	private float lb;
	private float rb;
	private float bb;
	private float tb;
	
	public void OnEnable()
	{
		Screen.showCursor = false;
	}
	
	public void OnDisable()
	{
		Screen.showCursor = true;
	}

	public void Start()
	{
		cam = (Camera)GlSingleton.I().Get("Camera");
		
		// With both offsets at 0 the clamp bounds are the full viewport, 0 to 1 on each axis.
		lb = xoffset;
		rb = 1 + xoffset * 0.5f;
		bb = yoffset * -1 * 0.5f;
		tb = 1 - yoffset;
	}
	
	public void OnGUI()
	{
		v = cam.ScreenToViewportPoint(Input.mousePosition);
		v.z = zoffset;
		v.x += xoffset;
		v.y -= yoffset;
		
		if (v.x < lb)
			v.x = lb;
		if (v.x > rb)
			v.x = rb;
		if (v.y < bb)
			v.y = bb;
		if (v.y > tb)
			v.y = tb;
			
		gameObject.transform.position = cam.ViewportToWorldPoint(v);
	}
}
