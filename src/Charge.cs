using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class Charge : MonoBehaviour
{
	public ChargeDevice chargeDevice;

	public float flytime = 1f;

	public IEnumerator Start()
	{
		GameObject charge = chargeDevice.gameObject;
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(base.gameObject, "MDFlySound");
		// The target is converted into the parent's local space because the bezier below runs with
		// isLocal true.
		Vector3 chargePos = base.gameObject.transform.parent.InverseTransformPoint(charge.transform.position);
		// Placing the orb 0.1 nearer the camera than the device keeps it drawn in front.
		chargePos.z += -0.1f;
		float chargez = chargePos.z;
		Vector3 vector = base.gameObject.transform.localPosition;
		vector.z = chargez;
		base.gameObject.transform.localPosition = vector;
		// The control point sits one unit to the side away from the device and half a unit up, so
		// the orb arcs outward before landing.
		float num = 1f * -1;
		if (chargePos.x > base.gameObject.transform.localPosition.x)
		{
			num *= -1;
		}
		Vector3 vector2 = base.gameObject.transform.localPosition + new Vector3(num, 0.5f, 0f);
		// The control point is clamped to the visible screen in world space, then converted back
		// to local space.
		vector2 = base.gameObject.transform.parent.InverseTransformPoint(TuneDot(base.gameObject.transform.parent.TransformPoint(vector2)));
		iTween.moveToBezier(base.gameObject, new Hash
		{
			{ "time", flytime },
			{ "transition", "linear" },
			{ "isLocal", true },
			{ "axis", "z" },
			{ "orientToPath", true },
			{
				"bezier",
				new Vector3[] { vector2, chargePos }
			}
		});
		yield return new WaitForSeconds(flytime);
		Vector3 vector3 = base.gameObject.transform.localScale * 0.1f;
		// One unit is added only after the flight ends; the device ignores it unless energyID
		// matches.
		chargeDevice.AddCountCharge(chargeDevice.energyID, 1);
		int num2 = -1;
		Vector3 vector4 = base.gameObject.transform.position;
		vector4.z = num2;
		base.gameObject.transform.position = vector4;
		UnityEngine.Object.Destroy(base.gameObject);
		yield break;
	}

	/// <summary>
	/// Clamps x and y to the camera view inset by 0.5 on each side; z is left unchanged.
	/// </summary>
	public Vector3 TuneDot(Vector3 dot)
	{
		Camera camera = (Camera)Boo.Lang.Runtime.RuntimeServices.Coerce(GlSingleton.I().Get("Camera"), typeof(Camera));
		Vector3 vector = camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f)) - new Vector3(0.5f, 0.5f, 0f);
		Vector3 vector2 = camera.ScreenToWorldPoint(new Vector3(0f, 0f, 0f)) + new Vector3(0.5f, 0.5f, 0f);
		if (dot.x > vector.x)
		{
			dot.x = vector.x;
		}
		if (dot.y > vector.y)
		{
			dot.y = vector.y;
		}
		if (dot.x < vector2.x)
		{
			dot.x = vector2.x;
		}
		if (dot.y < vector2.y)
		{
			dot.y = vector2.y;
		}
		return dot;
	}

	public void Main()
	{
	}
}
