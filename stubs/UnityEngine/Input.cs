// Stand-in for UnityEngine.Input and the player's OnMouse* events: the host feeds the mouse, buttons,
// keys and typed text between frames; scripts read them for one frame; no device is read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly bool[] button = new bool[3], buttonDown = new bool[3], buttonUp = new bool[3];
		static Vector3 mouse, lastMouse;
		static float scroll;

		// The object the host pointed the mouse at; it wins hits at equal distance.
		internal static GameObject hostTarget;

		public static Vector3 mousePosition { get { return mouse; } }
		public static string inputString { get; private set; } = "";

		public static bool GetMouseButton(int b) { return button[b]; }
		public static bool GetMouseButtonDown(int b) { return buttonDown[b]; }
		public static bool GetMouseButtonUp(int b) { return buttonUp[b]; }
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKey(string name) { return held.Contains(KeyOf(name)); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyDown(string name) { return down.Contains(KeyOf(name)); }

		public static float GetAxis(string name)
		{
			switch (name)
			{
				case "Mouse X": return (mouse.x - lastMouse.x) * 0.1f;
				case "Mouse Y": return (mouse.y - lastMouse.y) * 0.1f;
				case "Mouse ScrollWheel": return scroll;
			}
			throw new ArgumentException("Input Axis " + name + " is not setup.");
		}

		// Unity's key names: printable keys carry their ASCII code ("`" = BackQuote, "a" = A, "1" = Alpha1),
		// others are spelled like the KeyCode ("space", "escape", "return", "page up", "left ctrl", "up", "[1]").
		static KeyCode KeyOf(string name)
		{
			string n = name.ToLowerInvariant();
			if (n.Length == 1)
				return (KeyCode)n[0];
			n = n.Replace(" ", "").Replace("ctrl", "control");
			if (n == "up" || n == "down" || n == "left" || n == "right")
				n += "arrow";
			else if (n == "enter")
				n = "keypadenter";
			else if (n.Length == 3 && n[0] == '[' && char.IsDigit(n[1]))
				n = "keypad" + n[1];
			KeyCode k;
			if (Enum.TryParse(n, true, out k) && Enum.IsDefined(typeof(KeyCode), k))
				return k;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		internal static void HostMouse(Vector3 pos)
		{
			mouse = new Vector3(pos.x, pos.y, 0f);
		}

		internal static void HostButton(int b, bool isDown)
		{
			if (button[b] == isDown)
				return;
			button[b] = isDown;
			(isDown ? buttonDown : buttonUp)[b] = true;
		}

		// Like Unity, Backspace and Return also put "\b" and "\n" into inputString.
		internal static void HostKey(KeyCode key, bool isDown)
		{
			if (isDown ? !held.Add(key) : !held.Remove(key))
				return;
			(isDown ? down : up).Add(key);
			if (isDown && key == KeyCode.Backspace)
				inputString += "\b";
			else if (isDown && (key == KeyCode.Return || key == KeyCode.KeypadEnter))
				inputString += "\n";
		}

		internal static void HostType(string text)
		{
			inputString += text;
		}

		internal static void HostScroll(float delta)
		{
			scroll += delta;
		}

		// End of a frame: the Down/Up flags, typed text and scroll are spent; the mouse delta restarts.
		internal static void EngineEndFrame()
		{
			down.Clear();
			up.Clear();
			Array.Clear(buttonDown, 0, buttonDown.Length);
			Array.Clear(buttonUp, 0, buttonUp.Length);
			inputString = "";
			scroll = 0f;
			lastMouse = mouse;
		}
	}

	// Unity's OnMouse* messages, once per frame before the scripts' Update: a ray from the main camera
	// through the mouse picks the nearest collider's object.
	internal static class MousePicking
	{
		static GameObject hovered, pressed;

		internal static void Frame()
		{
			GameObject hit = Pick();
			// As in Unity, Up goes out on the first frame the button is not held, so a press and release
			// between two frames give Down on one frame and Up on the next.
			if (Input.GetMouseButtonDown(0))
			{
				pressed = hit;
				Send(pressed, "OnMouseDown");
			}
			else if (!Input.GetMouseButton(0))
			{
				Send(pressed, "OnMouseUp");
				pressed = null;
			}
			else
				Send(pressed, "OnMouseDrag");
			if (!ReferenceEquals(hit, hovered))
			{
				Send(hovered, "OnMouseExit");
				hovered = hit;
				Send(hovered, "OnMouseEnter");
			}
			Send(hovered, "OnMouseOver");
		}

		static void Send(GameObject go, string message)
		{
			if (go)
				go.SendMessage(message, null, SendMessageOptions.DontRequireReceiver);
		}

		// Hits within 1e-4 of the nearest go to the host's target, else its nearest parent among them.
		static GameObject Pick()
		{
			Camera cam = Camera.main;
			if (!cam)
				return null;
			Vector3 m = Input.mousePosition;
			if (!cam.pixelRect.Contains(m))
				return null;
			List<RaycastHit> hits = Physics.Hits(cam.ScreenPointToRay(m), cam.farClipPlane - cam.nearClipPlane);
			float nearest = float.PositiveInfinity;
			foreach (RaycastHit h in hits)
				nearest = Math.Min(nearest, h.hitDistance);
			GameObject best = null;
			int bestRank = 0;
			float bestDistance = 0f;
			foreach (RaycastHit h in hits)
			{
				if (h.hitDistance > nearest + 1e-4f)
					continue;
				GameObject go = h.hitCollider.gameObject;
				int rank = int.MaxValue;
				int i = 0;
				for (Transform t = Input.hostTarget ? Input.hostTarget.transform : null; t && rank == int.MaxValue; t = t.parent, i++)
					if (ReferenceEquals(t.gameObject, go))
						rank = i;
				if ((object)best == null || rank < bestRank || (rank == bestRank && h.hitDistance < bestDistance))
				{
					best = go;
					bestRank = rank;
					bestDistance = h.hitDistance;
				}
			}
			return best;
		}
	}
}
