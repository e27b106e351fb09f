// Stand-in for UnityEngine.AudioClip and AudioSource: no sound device; a source "plays" for its
// clip's length in game time (forever while looping).
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		private readonly float len;

		internal AudioClip(string name, float length)
		{
			this.name = name;
			len = length;
		}

		public float length { get { return len; } }
		public bool isReadyToPlay { get { return true; } }
	}

	public sealed class AudioSource : Behaviour
	{
		private bool playing, touched;
		private float pos, vol = 1f;
		private int lastFrame = int.MinValue;

		public AudioClip clip { get; set; }
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float rolloffFactor { get; set; } = 1f;
		public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } }
		public bool isPlaying { get { return playing && EngineLive; } }
		public float time { get { return pos; } set { pos = Math.Max(0f, value); } }

		public void Play()
		{
			touched = true;
			pos = 0f;
			playing = clip != null;
		}

		public void Stop()
		{
			touched = true;
			playing = false;
			pos = 0f;
		}

		public void Pause()
		{
			touched = true;
			playing = false;
		}

		// A frame missed since the last update means the source was (re)enabled: play on awake then,
		// unless a script already started or stopped it.
		internal override void EngineUpdate()
		{
			int f = Time.frameCount;
			if (lastFrame != f - 1 && !touched && playOnAwake && clip != null) Play();
			lastFrame = f;
			touched = false;
			if (!playing) return;
			float len = clip != null ? clip.length : 0f;
			pos += Time.deltaTime * Math.Abs(pitch);
			if (pos < len - 1e-4f) return;
			if (loop && len > 0f) pos %= len;
			else
			{
				playing = false;
				pos = 0f;
			}
		}

		// A copy starts like a freshly added source: silent, play on awake still to come.
		protected internal override void EngineCloned(Object original)
		{
			playing = touched = false;
			pos = 0f;
			lastFrame = int.MinValue;
		}
	}
}
