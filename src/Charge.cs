/*
 * Flies the attached object along a curve into a charge device, then credits one unit to that
 * device and removes itself. Start plays a flight sound and finds the device's position in the
 * parent's local space. It builds one bezier control point beside the flyer and keeps that point
 * on screen with TuneDot. It then runs a local bezier tween lasting flytime seconds. When the wait
 * ends, it calls the device's AddCountCharge with the device's own energyID, so the device's ID
 * check always passes, and destroys itself.
 */
using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class Charge : MonoBehaviour
{
	/// <summary>
	/// Must be set before Start runs; it is both the flight target and the receiver of the credit.
	/// </summary>
	public ChargeDevice chargeDevice;

	public float flytime = 1f;

	public IEnumerator Start()
	{
		GameObject charge = chargeDevice.gameObject;
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(base.gameObject, "MDFlySound");
		// The target is taken in parent-local space because the bezier tween below runs with
		// isLocal set.
		Vector3 chargePos = base.gameObject.transform.parent.InverseTransformPoint(charge.transform.position);
		chargePos.z += -0.1f;
		float chargez = chargePos.z;
		Vector3 localPos = base.gameObject.transform.localPosition;
		localPos.z = chargez;
		base.gameObject.transform.localPosition = localPos;
		// The control point goes 1 unit toward the device's side and 0.5 up: a device to the right
		// gives +1, a device to the left or level gives -1.
		float sideOffset = 1f * -1;
		if (chargePos.x > base.gameObject.transform.localPosition.x)
		{
			sideOffset *= -1;
		}
		Vector3 controlPoint = base.gameObject.transform.localPosition + new Vector3(sideOffset, 0.5f, 0f);
		// TuneDot works in world coordinates, so the point goes to world space, is clamped, and
		// comes back to local space.
		controlPoint = base.gameObject.transform.parent.InverseTransformPoint(TuneDot(base.gameObject.transform.parent.TransformPoint(controlPoint)));
		iTween.moveToBezier(base.gameObject, new Hash
		{
			{ "time", flytime },
			{ "transition", "linear" },
			{ "isLocal", true },
			{ "axis", "z" },
			{ "orientToPath", true },
			{
				"bezier",
				new Vector3[] { controlPoint, chargePos }
			}
		});
		yield return new WaitForSeconds(flytime);
		Vector3 vector3 = base.gameObject.transform.localScale * 0.1f;
		chargeDevice.AddCountCharge(chargeDevice.energyID, 1);
		int finalZ = -1;
		Vector3 finalPos = base.gameObject.transform.position;
		finalPos.z = finalZ;
		base.gameObject.transform.position = finalPos;
		UnityEngine.Object.Destroy(base.gameObject);
		yield break;
	}

	/// <summary>
	/// Clamps x and y of a world point into the camera's visible rectangle, inset by 0.5 on each
	/// edge, and leaves z as it is; if the view spans x from -5 to 5, then x = 6 becomes 4.5.
	/// </summary>
	public Vector3 TuneDot(Vector3 dot)
	{
		Camera camera = (Camera)Boo.Lang.Runtime.RuntimeServices.Coerce(GlSingleton.I().Get("Camera"), typeof(Camera));
		Vector3 maxCorner = camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f)) - new Vector3(0.5f, 0.5f, 0f);
		Vector3 minCorner = camera.ScreenToWorldPoint(new Vector3(0f, 0f, 0f)) + new Vector3(0.5f, 0.5f, 0f);
		if (dot.x > maxCorner.x)
		{
			dot.x = maxCorner.x;
		}
		if (dot.y > maxCorner.y)
		{
			dot.y = maxCorner.y;
		}
		if (dot.x < minCorner.x)
		{
			dot.x = minCorner.x;
		}
		if (dot.y < minCorner.y)
		{
			dot.y = minCorner.y;
		}
		return dot;
	}

	public void Main()
	{
	}
}
