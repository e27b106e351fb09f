/// <summary>
/// Rocks the object about the world z axis with iTween. Start records the current angle and calls
/// Swing. Each tween's onComplete calls Swing by name with the opposite direction, so the object
/// moves between the absolute angles -angleRotate and +angleRotate until SwingStop is called.
/// </summary>
[System.Serializable]
public class SwingZ : UnityEngine.MonoBehaviour
{
	public float angleRotate;

	public float swingTime;

	private UnityEngine.GameObject tweenTarget;

	private float oldAngle;

	public SwingZ()
	{
		angleRotate = 30;
		swingTime = 0.5f;
	}

	public void Start()
	{
		tweenTarget = gameObject;
		oldAngle = tweenTarget.transform.eulerAngles.z;
		Swing("right");
	}

	public void Swing(string direct)
	{
		string dr = direct;
		if (dr == "right")
		{
			OneRotate(angleRotate * -1, "left");
		}
		else if (dr == "left")
		{
			OneRotate(angleRotate, "right");
		}
	}

	public void SwingStop()
	{
		// Stopping the rotate tweens ends the onComplete chain. The object then returns to its
		// Start angle within 0.01 s.
		iTween.stopType(tweenTarget, "rotate");
		iTween.rotateTo(tweenTarget, (new Boo.Lang.Hash {
			{
				"time",
				0.01f
			},
			{
				"isLocal",
				false
			},
			{
				"z",
				oldAngle
			},
			{
				"transition",
				"linear"
			}
		}));
	}

	public void OneRotate(float ang, string nextdirect)
	{
		iTween.rotateTo(tweenTarget, (new Boo.Lang.Hash {
			{
				"time",
				swingTime
			},
			{
				"isLocal",
				false
			},
			{
				"z",
				ang
			},
			{
				"transition",
				"linear"
			},
			{
				"onComplete",
				"Swing"
			},
			{
				"onCompleteParams",
				nextdirect
			}
		}));
	}

	public void Main()
	{
	}
}
