// Stand-in for Unity's ParticleSystem, its modules, ParticleSystemRenderer and the collision-event helpers (engine not
// rebuilt): nothing is drawn or simulated per particle. The settings keep the values set, and a small clock (scaled
// time, read when the system is used) tells whether the system still emits or holds live particles, so effects that
// wait for their particles to die do finish.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ParticleSystemStopBehavior
	{
		StopEmittingAndClear = 0,
		StopEmitting = 1
	}

	public class ParticleSystem : Component
	{
		public struct MinMaxCurve
		{
			public MinMaxCurve(float aConstant) { constant = aConstant; }

			public float constant { get; set; }

			public static implicit operator MinMaxCurve(float aConstant) { return new MinMaxCurve(aConstant); }
		}

		public struct MinMaxGradient
		{
			public MinMaxGradient(Color aColor) { color = aColor; }

			public Color color { get; set; }

			public static implicit operator MinMaxGradient(Color aColor) { return new MinMaxGradient(aColor); }
		}

		// The modules are views: writing through a copy changes the system, as in Unity.
		public struct MainModule
		{
			private readonly ParticleSystem system;

			internal MainModule(ParticleSystem aSystem) { system = aSystem; }

			public bool loop { get { return system.m_Loop; } set { system.SetLoop(value); } }
			public bool playOnAwake { get { return system.m_PlayOnAwake; } }
			public MinMaxCurve startSpeed { get { return new MinMaxCurve(system.m_StartSpeed); } set { system.m_StartSpeed = value.constant; } }
			public float startSpeedMultiplier { get { return system.m_StartSpeed; } set { system.m_StartSpeed = value; } }
			public float startLifetimeMultiplier { get { return system.m_StartLifetime; } set { system.m_StartLifetime = value; } }
			public float gravityModifierMultiplier { get { return system.m_GravityModifier; } set { system.m_GravityModifier = value; } }
			public MinMaxGradient startColor { get { return system.m_StartColor; } set { system.m_StartColor = value; } }
		}

		public struct EmissionModule
		{
			private readonly ParticleSystem system;

			internal EmissionModule(ParticleSystem aSystem) { system = aSystem; }

			public bool enabled { get { return system.m_EmissionEnabled; } set { system.SetEmission(value, system.m_Rate); } }
			public float rateOverTimeMultiplier { get { return system.m_Rate; } set { system.SetEmission(system.m_EmissionEnabled, value); } }
		}

		public struct ShapeModule
		{
			private readonly ParticleSystem system;

			internal ShapeModule(ParticleSystem aSystem) { system = aSystem; }

			public float radius { get { return system.m_ShapeRadius; } set { system.m_ShapeRadius = value; } }
			public Mesh mesh { get { return system.m_ShapeMesh; } set { system.m_ShapeMesh = value; } }
		}

		// Unity's defaults for a new system.
		private float m_Duration = 5f;
		private bool m_Loop = true;
		private bool m_PlayOnAwake = true;
		private float m_StartSpeed = 5f;
		private float m_StartLifetime = 5f;
		private float m_GravityModifier;
		private MinMaxGradient m_StartColor = Color.white;
		private bool m_EmissionEnabled = true;
		private float m_Rate = 10f;
		private float m_ShapeRadius = 1f;
		private Mesh m_ShapeMesh;

		// The system's own clock, which stands still while inactive.
		private float m_Clock;
		private float m_LastSync;
		private bool m_Playing;
		// Seen active since it was last inactive: a play-on-awake system starts when it turns active.
		private bool m_Awake;
		// A non-looping system has run its duration and emits no more; it keeps playing until its particles die.
		private bool m_Ended;
		private float m_PlayStart;
		// The span of the latest continuous emission, and the death times and counts of emitted bursts.
		private bool m_Emitting;
		private float m_EmitFrom;
		private float m_EmitTo;
		private List<float> m_BurstDeaths = new List<float>();
		private List<int> m_BurstCounts = new List<int>();

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }
		public ShapeModule shape { get { return new ShapeModule(this); } }

		// The legacy start settings.
		public float startSpeed { get { return m_StartSpeed; } set { m_StartSpeed = value; } }
		public float startSize { get; set; } = 1f;
		public float startRotation { get; set; }

		public bool isPlaying { get { Sync(); return m_Playing; } }

		public int particleCount { get { Sync(); return LiveCount(); } }

		// Live particles, or more to come (this system and, by default, those below it).
		public bool IsAlive(bool aWithChildren = true)
		{
			foreach (ParticleSystem system in Systems(aWithChildren))
			{
				system.Sync();
				if (system.m_Playing || system.LiveCount() > 0) { return true; }
			}
			return false;
		}

		public void Play(bool aWithChildren = true)
		{
			foreach (ParticleSystem system in Systems(aWithChildren))
			{
				system.Change(system.Begin);
			}
		}

		public void Stop(bool aWithChildren = true, ParticleSystemStopBehavior aStopBehavior = ParticleSystemStopBehavior.StopEmitting)
		{
			foreach (ParticleSystem system in Systems(aWithChildren))
			{
				system.Change(() =>
				{
					system.m_Playing = false;
					if (aStopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) { system.ClearParticles(); }
				});
			}
		}

		// Emits aCount particles at once, playing or not; they live for the start lifetime.
		public void Emit(int aCount)
		{
			Sync();
			if (aCount <= 0 || !gameObject.activeInHierarchy) { return; }
			m_BurstDeaths.Add(m_Clock + m_StartLifetime);
			m_BurstCounts.Add(aCount);
		}

		private void Begin()
		{
			if (!gameObject.activeInHierarchy) { return; }
			if (m_Playing) { return; }
			m_Playing = true;
			m_Ended = false;
			m_PlayStart = m_Clock;
		}

		private void ClearParticles()
		{
			m_BurstDeaths = new List<float>();
			m_BurstCounts = new List<int>();
			m_EmitFrom = m_EmitTo = m_Clock;
		}

		// Switching looping off lets the current cycle finish, as in Unity.
		private void SetLoop(bool aLoop)
		{
			Sync();
			if (m_Loop && !aLoop && m_Playing && m_Duration > 0f)
			{
				m_PlayStart += Mathf.Floor((m_Clock - m_PlayStart) / m_Duration) * m_Duration;
			}
			m_Loop = aLoop;
			Sync();
		}

		private void SetEmission(bool anEnabled, float aRate)
		{
			Sync();
			m_EmissionEnabled = anEnabled;
			m_Rate = aRate;
			Sync();
		}

		private void Change(System.Action aChange)
		{
			Sync();
			aChange();
			Sync();
		}

		// Brings the clock up to the current time and updates the play state.
		private void Sync()
		{
			float now = Time.time;
			float elapsed = Mathf.Max(0f, now - m_LastSync);
			m_LastSync = now;
			if (!gameObject.activeInHierarchy)
			{
				// An inactive system neither runs nor keeps particles.
				m_Playing = m_Emitting = m_Awake = false;
				ClearParticles();
				return;
			}
			m_Clock += elapsed;
			if (!m_Awake)
			{
				m_Awake = true;
				if (m_PlayOnAwake) { Begin(); }
			}
			if (m_Emitting) { m_EmitTo = m_Clock; }
			if (m_Playing && !m_Ended && !m_Loop && m_Clock >= m_PlayStart + m_Duration)
			{
				m_Ended = true;
				if (m_Emitting) { m_EmitTo = m_PlayStart + m_Duration; }
			}
			bool emitting = m_Playing && !m_Ended && m_EmissionEnabled && m_Rate > 0f;
			if (emitting && !m_Emitting) { m_EmitFrom = m_EmitTo = m_Clock; }
			m_Emitting = emitting;
			if (m_Playing && m_Ended && LiveCount() == 0) { m_Playing = false; }
		}

		// Burst particles not yet dead, plus those of the continuous emission born within one lifetime of now.
		private int LiveCount()
		{
			int count = 0;
			for (int i = 0; i < m_BurstDeaths.Count; i++)
			{
				if (m_BurstDeaths[i] > m_Clock) { count += m_BurstCounts[i]; }
			}
			float from = Mathf.Max(m_EmitFrom, m_Clock - m_StartLifetime);
			if (m_EmitTo > from || (m_Emitting && m_EmitTo >= from))
			{
				count += Mathf.Max(1, Mathf.CeilToInt((m_EmitTo - from) * m_Rate));
			}
			return count;
		}

		private ParticleSystem[] Systems(bool aWithChildren)
		{
			return aWithChildren ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
		}
	}

	public class ParticleSystemRenderer : Renderer
	{
	}

	public struct ParticleCollisionEvent
	{
		internal Vector3 m_Intersection;
		internal Vector3 m_Normal;

		public Vector3 intersection { get { return m_Intersection; } }
		public Vector3 normal { get { return m_Normal; } }
	}

	public static class ParticlePhysicsExtensions
	{
		// Particles are not simulated, so they never collide: the list is emptied and no event is reported.
		public static int GetCollisionEvents(this ParticleSystem aSystem, GameObject aGameObject, List<ParticleCollisionEvent> aCollisionEvents)
		{
			aCollisionEvents.Clear();
			return 0;
		}
	}
}
