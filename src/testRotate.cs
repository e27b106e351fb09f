/*
 * Spins the object at 50 degrees per second about world forward and, multiplied on the right, its
 * own local right axis.
 */
using System;

[System.Serializable]
public class testRotate : UnityEngine.MonoBehaviour
{
	public testRotate()
	{
	}
	
	public void Update()
	{
		float angle = UnityEngine.Time.deltaTime * 50;
		UnityEngine.Quaternion q1 = UnityEngine.Quaternion.AngleAxis(angle, UnityEngine.Vector3.right);
		UnityEngine.Quaternion q2 = UnityEngine.Quaternion.AngleAxis(angle, UnityEngine.Vector3.forward);
		base.transform.rotation = q2 * base.transform.rotation * q1;
	}
	
	public void Main()
	{
	}
}
