// Stand-in for UnityEngine.Particle, ParticleEmitter and ParticleAnimator (legacy particles): particles
// are simulated (emitted, moved, aged, removed) in memory; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Particle
	{
		public Vector3 position, velocity;
		public float energy, startEnergy, size;
		public Color color;
	}

	public class ParticleEmitter : Component
	{
		internal List<Particle> list = new List<Particle>();
		private float due;

		public bool enabled { get; set; } = true;
		public bool emit { get; set; } = true;
		public float minEmission { get; set; } = 50f;
		public float maxEmission { get; set; } = 50f;
		public float minEnergy { get; set; } = 3f;
		public float maxEnergy { get; set; } = 3f;
		public float minSize { get; set; } = 0.1f;
		public float maxSize { get; set; } = 0.1f;
		public int particleCount { get { return list.Count; } }

		public Particle[] particles
		{
			get { return list.ToArray(); }
			set { list = value == null ? new List<Particle>() : new List<Particle>(value); }
		}

		public void ClearParticles()
		{
			list.Clear();
		}

		public void Emit()
		{
			Emit((int)Math.Round(Random.Range(minEmission, maxEmission)));
		}

		public void Emit(int count)
		{
			// Each particle starts at the object's position with zero velocity and white colour,
			// while Unity's legacy emitters apply their own velocity and randomness settings.
			for (int i = 0; i < count; i++)
				Emit(transform.position, Vector3.zero, Random.Range(minSize, maxSize), Random.Range(minEnergy, maxEnergy), Color.white);
		}

		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color)
		{
			Particle p = new Particle();
			p.position = pos;
			p.velocity = velocity;
			p.size = size;
			p.energy = p.startEnergy = energy;
			p.color = color;
			list.Add(p);
		}

		internal override bool EngineLive { get { return enabled && base.EngineLive; } }

		// Ages and moves the particles, drops the dead ones, then emits Range(min,max) a second while emit is on.
		internal override void EngineUpdate()
		{
			float dt = Time.deltaTime;
			int k = 0;
			for (int i = 0; i < list.Count; i++)
			{
				Particle p = list[i];
				p.energy -= dt;
				if (p.energy <= 0f) continue;
				p.position = p.position + p.velocity * dt;
				list[k++] = p;
			}
			list.RemoveRange(k, list.Count - k);
			if (!emit) return;
			due += Random.Range(minEmission, maxEmission) * dt;
			int n = (int)due;
			due -= n;
			Emit(n);
		}

		// Particles are not copied by Instantiate.
		protected internal override void EngineCloned(Object original)
		{
			list = new List<Particle>();
			due = 0f;
		}
	}

	public class ParticleAnimator : Component
	{
		private Color[] colors = { Color.white, Color.white, Color.white, Color.white, Color.white };
		private bool hadParticles;

		public float sizeGrow { get; set; }
		public bool autodestruct { get; set; }

		/// <summary>
		/// These colours are only stored and never applied to particles, unlike Unity's
		/// ParticleAnimator, which changes particle colours over their lifetime.
		/// </summary>
		public Color[] colorAnimation
		{
			get { return (Color[])colors.Clone(); }
			set { colors = value == null ? new Color[0] : (Color[])value.Clone(); }
		}

		// Grows the sizes; with autodestruct the object goes once its particles are all gone.
		internal override void EngineUpdate()
		{
			ParticleEmitter e = GetComponent(typeof(ParticleEmitter)) as ParticleEmitter;
			if (e == null) return;
			List<Particle> list = e.list;
			float f = Math.Max(0f, 1f + sizeGrow * Time.deltaTime);
			for (int i = 0; i < list.Count; i++)
			{
				Particle p = list[i];
				p.size *= f;
				list[i] = p;
			}
			if (list.Count > 0) hadParticles = true;
			else if (autodestruct && hadParticles) Destroy(gameObject);
		}

		protected internal override void EngineCloned(Object original)
		{
			hadParticles = false;
		}
	}
}
