// Stand-in for UnityEngine.Animation, AnimationState and AnimationClip: named states that "play" for
// their clip's length in game time (divided by |speed|); nothing is animated.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		public float length { get; internal set; }
		public WrapMode wrapMode { get; set; }
	}

	public sealed class AnimationState
	{
		internal AnimationState(AnimationClip clip, string name)
		{
			this.clip = clip;
			this.name = name;
			wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
		}

		public AnimationClip clip { get; private set; }
		public string name { get; set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public WrapMode wrapMode { get; set; }
		public bool enabled { get; set; }
		public float weight { get; set; } = 1f;

		internal AnimationState Copy()
		{
			return (AnimationState)MemberwiseClone();
		}
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		private List<AnimationState> states = new List<AnimationState>();
		private WrapMode wrap;
		private bool started;

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public bool animateOnlyIfVisible { get; set; } = true;
		public bool isPlaying { get { return EngineLive && states.Exists(s => s.enabled); } }

		// Like Unity, setting the component's wrap mode sets it on every state.
		public WrapMode wrapMode
		{
			get { return wrap; }
			set
			{
				wrap = value;
				foreach (AnimationState s in states) s.wrapMode = value;
			}
		}

		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }

		public IEnumerator GetEnumerator()
		{
			return states.ToArray().GetEnumerator();
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState(clip, newName));
		}

		/// <summary>For the scene loader: adds a named clip of the given length; the first is the default.</summary>
		internal void EngineAddClip(string name, float length)
		{
			AnimationClip c = new AnimationClip();
			c.name = name;
			c.length = length;
			AddClip(c, name);
			if (clip == null) clip = c;
		}

		// Plays the default clip (clip, else the first state).
		public bool Play()
		{
			AnimationState s = null;
			if (clip != null)
			{
				s = states.Find(x => x.clip == clip) ?? this[clip.name];
				if (s == null)
				{
					AddClip(clip, clip.name);
					s = this[clip.name];
				}
			}
			else if (states.Count > 0) s = states[0];
			return PlayState(s);
		}

		public bool Play(string animation)
		{
			return PlayState(this[animation]);
		}

		// Stops the other states; a state already playing goes on from where it is.
		private bool PlayState(AnimationState s)
		{
			started = true;
			if (s == null) return false;
			foreach (AnimationState o in states)
				if (o != s) Halt(o);
			s.enabled = true;
			return true;
		}

		private static void Halt(AnimationState s)
		{
			s.enabled = false;
			s.time = 0f;
		}

		public void Stop()
		{
			started = true;
			states.ForEach(Halt);
		}

		public void Stop(string name)
		{
			started = true;
			AnimationState s = this[name];
			if (s != null) Halt(s);
		}

		public void Rewind()
		{
			foreach (AnimationState s in states) s.time = 0f;
		}

		public void Rewind(string name)
		{
			AnimationState s = this[name];
			if (s != null) s.time = 0f;
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.enabled && EngineLive;
		}

		// Once (and Default) states end after their length; the other wrap modes never end.
		internal override void EngineUpdate()
		{
			if (!started)
			{
				started = true;
				if (playAutomatically) Play();
			}
			foreach (AnimationState s in states)
			{
				if (!s.enabled || s.speed == 0f) continue;
				s.time += Time.deltaTime * Math.Abs(s.speed);
				WrapMode m = s.wrapMode != WrapMode.Default ? s.wrapMode : wrap;
				if ((m == WrapMode.Once || m == WrapMode.Default) && s.time >= s.length - 1e-4f) Halt(s);
			}
		}

		// A copy starts like a freshly loaded one: nothing playing, auto-play still to come.
		protected internal override void EngineCloned(Object original)
		{
			states = states.ConvertAll(s => s.Copy());
			states.ForEach(Halt);
			started = false;
		}
	}
}
