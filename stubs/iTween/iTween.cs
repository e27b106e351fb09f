// Stand-in for the iTween 1.x tweening plug-in (global namespace, lowercase API): each tween is an
// iTween component on its target that advances over game time (Time.deltaTime) in its Update and
// removes itself when done. Only the functions and Hashtable keys the game's scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	enum Kind { FadeTo, FadeFrom, ColorTo, ScaleTo, ScaleFrom, MoveTo, MoveBezier, RotateTo, RotateFrom, RotateBy, RotateByWorld, PunchScale, PunchPosition, Shake }

	Kind kind;
	string family, transition;
	Hashtable args;
	float time, delay, elapsed;
	bool begun, done, local;
	Vector3 v0, v1, ctrl;
	Quaternion q0;
	Renderer[] rends;
	Color[] c0, c1;

	public static void fadeTo(GameObject target, Hashtable args) { Launch(target, args, Kind.FadeTo, "fade"); }
	public static void fadeFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.FadeFrom, "fade"); }
	public static void colorTo(GameObject target, Hashtable args) { Launch(target, args, Kind.ColorTo, "color"); }
	public static void scaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.ScaleTo, "scale"); }
	public static void scaleFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.ScaleFrom, "scale"); }
	public static void moveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveTo, "move"); }
	public static void moveToBezier(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveBezier, "move"); }
	public static void rotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateTo, "rotate"); }
	public static void rotateFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateFrom, "rotate"); }
	public static void rotateBy(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateBy, "rotate"); }
	public static void rotateByWorld(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateByWorld, "rotate"); }
	public static void punchScale(GameObject target, Hashtable args) { Launch(target, args, Kind.PunchScale, "punchScale"); }
	public static void punchPosition(GameObject target, Hashtable args) { Launch(target, args, Kind.PunchPosition, "punchPosition"); }
	public static void shake(GameObject target, Hashtable args) { Launch(target, args, Kind.Shake, "shake"); }

	/// <summary>Removes every tween on the target without applying end values.</summary>
	public static void stop(GameObject target)
	{
		stopType(target, null);
	}

	/// <summary>Removes the tweens of one type ("fade", "move", "rotate"/"rotation", "scale", "color").</summary>
	public static void stopType(GameObject target, string type)
	{
		foreach (iTween t in Tweens(target, type))
		{
			t.Remove();
		}
	}

	/// <summary>Jumps every tween on the target to its end values, sends its onComplete, removes it.</summary>
	public static void finish(GameObject target)
	{
		finishType(target, null);
	}

	public static void finishType(GameObject target, string type)
	{
		foreach (iTween t in Tweens(target, type))
		{
			t.Complete();
		}
	}

	/// <summary>Running and delayed tweens on the target.</summary>
	public static int tweenCount(GameObject target)
	{
		return Tweens(target, null).Count;
	}

	/// <summary>Builds a Hashtable from alternating keys and values.</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			h[args[i]] = args[i + 1];
		}
		return h;
	}

	static void Launch(GameObject target, Hashtable args, Kind kind, string family)
	{
		if (!target)
		{
			return;
		}
		iTween t = (iTween)target.AddComponent(typeof(iTween));
		t.kind = kind;
		t.family = family;
		t.args = args ?? new Hashtable();
		t.time = t.Num("time", 1f);
		t.delay = t.Num("delay", 0f);
		t.transition = t.args["transition"] as string;
		if (t.delay <= 0f)
		{
			t.Begin();
		}
	}

	static List<iTween> Tweens(GameObject target, string type)
	{
		List<iTween> list = new List<iTween>();
		if (!target)
		{
			return list;
		}
		if (type == "rotation")
		{
			type = "rotate";
		}
		foreach (Component c in target.GetComponents(typeof(iTween)))
		{
			iTween t = c as iTween;
			if (t != null && !t.done && (type == null || t.family == type))
			{
				list.Add(t);
			}
		}
		return list;
	}

	float Num(string key, float def)
	{
		object o = args[key];
		return o == null ? def : Convert.ToSingle(o);
	}

	bool Flag(string key, bool def)
	{
		object o = args[key];
		return o == null ? def : Convert.ToBoolean(o);
	}

	/// <summary>v with the axes given by the "x", "y", "z" keys replaced.</summary>
	Vector3 Axes(Vector3 v)
	{
		v.x = Num("x", v.x);
		v.y = Num("y", v.y);
		v.z = Num("z", v.z);
		return v;
	}

	Vector3 Euler
	{
		get { return local ? transform.localEulerAngles : transform.eulerAngles; }
		set
		{
			if (local)
			{
				transform.localEulerAngles = value;
			}
			else
			{
				transform.eulerAngles = value;
			}
		}
	}

	Vector3 Position
	{
		get { return local ? transform.localPosition : transform.position; }
		set
		{
			if (local)
			{
				transform.localPosition = value;
			}
			else
			{
				transform.position = value;
			}
		}
	}

	/// <summary>Reads the start values; a newer tween of the same type replaces a running one.</summary>
	void Begin()
	{
		begun = true;
		foreach (iTween t in Tweens(gameObject, family))
		{
			if (t != this && t.begun)
			{
				t.Remove();
			}
		}
		// iTween 1.x moves and rotates in the parent's space unless "isLocal" is false: the game
		// passes local targets without the key (falling pieces, FlyCoin's InverseTransformPoint).
		local = Flag("isLocal", true);
		Transform tr = transform;
		switch (kind)
		{
			case Kind.FadeTo:
			case Kind.FadeFrom:
			case Kind.ColorTo:
				BeginColor();
				break;
			case Kind.ScaleTo:
				v0 = tr.localScale;
				v1 = Vec("scale", v0);
				break;
			case Kind.ScaleFrom:
				v1 = tr.localScale;
				v0 = Vec("scale", v1);
				tr.localScale = v0;
				break;
			case Kind.MoveTo:
				v0 = Position;
				v1 = Vec("position", v0);
				break;
			case Kind.MoveBezier:
				v0 = Position;
				Vector3[] pts = args["bezier"] as Vector3[];
				v1 = pts != null && pts.Length > 0 ? pts[pts.Length - 1] : v0;
				ctrl = pts != null && pts.Length > 1 ? pts[0] : (v0 + v1) * 0.5f;
				break;
			case Kind.RotateTo:
				v0 = Euler;
				v1 = v0 + Turn(v0, Axes(Vec("rotation", v0)));
				break;
			case Kind.RotateFrom:
				Vector3 now = Euler;
				v0 = Axes(Vec("rotation", now));
				v1 = v0 + Turn(v0, now);
				Euler = v0;
				break;
			case Kind.RotateBy:
				v0 = Euler;
				v1 = v0 + Axes(Vector3.zero) * 360f;
				break;
			case Kind.RotateByWorld:
				q0 = tr.rotation;
				v1 = Axes(Vector3.zero) * 360f;
				break;
			case Kind.PunchScale:
				v0 = tr.localScale;
				v1 = Axes(Vector3.zero);
				break;
			case Kind.PunchPosition:
			case Kind.Shake:
				v0 = tr.position;
				v1 = Axes(Vector3.zero);
				break;
		}
	}

	Vector3 Vec(string key, Vector3 def)
	{
		object o = args[key];
		return o == null ? def : (Vector3)o;
	}

	/// <summary>The shortest turn per axis from angles a to angles b.</summary>
	static Vector3 Turn(Vector3 a, Vector3 b)
	{
		return new Vector3(Mathf.DeltaAngle(a.x, b.x), Mathf.DeltaAngle(a.y, b.y), Mathf.DeltaAngle(a.z, b.z));
	}

	/// <summary>Renderer colours at the start and the end (fade changes the alpha only).</summary>
	void BeginColor()
	{
		if (Flag("includeChildren", true))
		{
			Component[] cs = gameObject.GetComponentsInChildren(typeof(Renderer));
			rends = new Renderer[cs.Length];
			for (int i = 0; i < cs.Length; i++)
			{
				rends[i] = (Renderer)cs[i];
			}
		}
		else
		{
			rends = renderer ? new Renderer[] { renderer } : new Renderer[0];
		}
		c0 = new Color[rends.Length];
		c1 = new Color[rends.Length];
		float alpha = Num("alpha", 0f);
		Color color = args["color"] is Color ? (Color)args["color"] : Color.white;
		for (int i = 0; i < rends.Length; i++)
		{
			Color c = rends[i].material.color;
			Color to = c;
			if (kind == Kind.ColorTo)
			{
				to = color;
			}
			else
			{
				to.a = alpha;
			}
			c0[i] = kind == Kind.FadeFrom ? to : c;
			c1[i] = kind == Kind.FadeFrom ? c : to;
		}
		if (kind == Kind.FadeFrom)
		{
			ApplyColor(0f);
		}
	}

	void ApplyColor(float e)
	{
		for (int i = 0; i < rends.Length; i++)
		{
			if (!rends[i])
			{
				continue;
			}
			Material m = rends[i].material;
			Color c = e == 1f ? c1[i] : c0[i] + (c1[i] - c0[i]) * e;
			if (kind != Kind.ColorTo)
			{
				Color cur = m.color;
				cur.a = c.a;
				c = cur;
			}
			m.color = c;
		}
	}

	static Vector3 Mix(Vector3 a, Vector3 b, float e)
	{
		return e == 1f ? b : a + (b - a) * e;
	}

	/// <summary>Sets the values for eased progress e; t is the plain time fraction (punch, shake).</summary>
	void Apply(float e, float t)
	{
		Transform tr = transform;
		switch (kind)
		{
			case Kind.FadeTo:
			case Kind.FadeFrom:
			case Kind.ColorTo:
				ApplyColor(e);
				break;
			case Kind.ScaleTo:
			case Kind.ScaleFrom:
				tr.localScale = Mix(v0, v1, e);
				break;
			case Kind.MoveTo:
				Position = Mix(v0, v1, e);
				break;
			case Kind.MoveBezier:
				float u = 1f - e;
				Position = e == 1f ? v1 : v0 * (u * u) + ctrl * (2f * u * e) + v1 * (e * e);
				if (Flag("orientToPath", false))
				{
					Orient((ctrl - v0) * u + (v1 - ctrl) * e);
				}
				break;
			case Kind.RotateTo:
			case Kind.RotateFrom:
			case Kind.RotateBy:
				Euler = Mix(v0, v1, e);
				break;
			case Kind.RotateByWorld:
				tr.rotation = Quaternion.Euler(v1 * e) * q0;
				break;
			case Kind.PunchScale:
				tr.localScale = v0 + v1 * ((1f - t) * Mathf.Sin(t * Mathf.PI * 6f));
				break;
			case Kind.PunchPosition:
				tr.position = v0 + v1 * ((1f - t) * Mathf.Sin(t * Mathf.PI * 6f));
				break;
			case Kind.Shake:
				Vector3 w = new Vector3(Mathf.Sin(elapsed * 50f), Mathf.Sin(elapsed * 61f), Mathf.Sin(elapsed * 73f));
				tr.position = v0 + Vector3.Scale(v1, w) * (1f - t);
				break;
		}
	}

	/// <summary>Turns the object about the "axis" key's axis (default z) to face along direction d.</summary>
	void Orient(Vector3 d)
	{
		if (d.sqrMagnitude <= 0f)
		{
			return;
		}
		Vector3 a = Euler;
		string axis = args["axis"] as string;
		if (axis == "x")
		{
			a.x = Mathf.Atan2(-d.y, d.z) * Mathf.Rad2Deg;
		}
		else if (axis == "y")
		{
			a.y = Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg;
		}
		else
		{
			a.z = Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg;
		}
		Euler = a;
	}

	static float Ease(string name, float t)
	{
		float u = 1f - t;
		switch (name)
		{
			case "linear":
				return t;
			case "easeInSine":
				return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
			case "easeOutSine":
				return Mathf.Sin(t * Mathf.PI * 0.5f);
			case "easeInCubic":
				return t * t * t;
			case "easeOutQuint":
				return 1f - u * u * u * u * u;
			case "spring":
				return 1f - Mathf.Cos(t * Mathf.PI * 2.5f) * u * u * u;
			case "bounce":
				// Four falling arcs, each lower than the one before, the last ending at 1.
				float k = t < 1f / 2.75f ? 0f : t < 2f / 2.75f ? 1.5f : t < 2.5f / 2.75f ? 2.25f : 2.625f;
				float b = t - k / 2.75f;
				float lift = k == 0f ? 0f : k == 1.5f ? 0.75f : k == 2.25f ? 0.9375f : 0.984375f;
				return 7.5625f * b * b + lift;
			default:
				// Any other name (bounceLow, springLow, unknown): ease out exponentially.
				return 1f - Mathf.Pow(2f, -10f * t);
		}
	}

	void Update()
	{
		if (done)
		{
			return;
		}
		float dt = Time.deltaTime;
		if (!begun)
		{
			delay -= dt;
			if (delay > 0f)
			{
				return;
			}
			Begin();
			dt = -delay;
		}
		elapsed += dt;
		// A hair under the full time counts as done, so summed 0.02 s frames end on the frame a
		// WaitForSeconds of the same length ends.
		if (elapsed >= time - 0.0001f)
		{
			Complete();
			return;
		}
		float t = elapsed / time;
		Apply(Ease(transition, t), t);
	}

	void Complete()
	{
		if (done)
		{
			return;
		}
		if (!begun)
		{
			Begin();
		}
		Apply(1f, 1f);
		Remove();
		string method = args["onComplete"] as string;
		if (method != null)
		{
			gameObject.SendMessage(method, args["onCompleteParams"], SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>A copy made by Instantiate does not carry on its original's tween.</summary>
	protected internal override void EngineCloned(UnityEngine.Object original)
	{
		Remove();
	}

	void Remove()
	{
		done = true;
		Destroy(this);
	}
}
