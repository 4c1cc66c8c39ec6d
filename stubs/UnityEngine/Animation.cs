// Stand-in for Unity's legacy Animation and AnimationState (engine not rebuilt): no bones move. Clip assets are not
// loaded, so a state is made for any clip name asked for (one second long), and the playing state's time runs on scaled
// time as in Unity (brought up to date whenever the animation is used).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	// Default is the clip's own mode; the clips are not loaded, so it plays as Loop.
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public class AnimationState
	{
		internal readonly Animation owner;
		private float m_Time;
		private bool m_Enabled;

		internal AnimationState(Animation anOwner, string aName)
		{
			owner = anOwner;
			name = aName;
		}

		public string name { get; set; }
		public float length { get { return 1f; } }
		public float speed { get; set; } = 1f;
		public float weight { get; set; }
		public WrapMode wrapMode { get; set; } = WrapMode.Default;

		public float time { get { owner.Sync(); return m_Time; } set { owner.Sync(); m_Time = value; } }
		public float normalizedTime { get { return time / length; } }
		public bool enabled { get { owner.Sync(); return m_Enabled; } }

		// Moves the time on; a Once clip stops and rewinds at its end, the others run on.
		internal void Advance(float aDeltaTime)
		{
			if (!m_Enabled) { return; }
			m_Time += aDeltaTime * speed;
			if (wrapMode == WrapMode.Once && (m_Time >= length || m_Time < 0f))
			{
				m_Enabled = false;
				m_Time = 0f;
			}
		}

		internal void Start(float aWeight)
		{
			if (!m_Enabled) { m_Time = 0f; }
			m_Enabled = true;
			weight = aWeight;
		}

		internal void Halt()
		{
			m_Enabled = false;
			m_Time = 0f;
		}

		internal AnimationState CopyFor(Animation anOwner)
		{
			AnimationState copy = new AnimationState(anOwner, name);
			copy.speed = speed;
			copy.weight = weight;
			copy.wrapMode = wrapMode;
			copy.m_Time = m_Time;
			copy.m_Enabled = m_Enabled;
			return copy;
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		private List<AnimationState> states = new List<AnimationState>();
		private float lastSync;

		public AnimationState this[string aName]
		{
			get
			{
				Own();
				foreach (AnimationState state in states)
				{
					if (state.name == aName) { return state; }
				}
				AnimationState created = new AnimationState(this, aName);
				states.Add(created);
				return created;
			}
		}

		public bool isPlaying
		{
			get
			{
				Own();
				foreach (AnimationState state in states)
				{
					if (state.enabled) { return true; }
				}
				return false;
			}
		}

		// All clips are on one layer, so both modes stop the others. A state already playing is not rewound.
		public bool Play(string aName, PlayMode aMode = PlayMode.StopSameLayer)
		{
			Sync();
			AnimationState target = this[aName];
			foreach (AnimationState state in states)
			{
				if (state != target) { state.Halt(); }
			}
			target.Start(1f);
			return true;
		}

		// No blending is drawn, so a cross-fade switches at once.
		public void CrossFade(string aName, float aFadeLength = 0.3f, PlayMode aMode = PlayMode.StopSameLayer)
		{
			Play(aName, aMode);
		}

		public void Stop()
		{
			Sync();
			foreach (AnimationState state in states) { state.Halt(); }
		}

		// Poses the model at the current times; there is no model to pose.
		public void Sample()
		{
			Sync();
		}

		public IEnumerator GetEnumerator()
		{
			Own();
			return new List<AnimationState>(states).GetEnumerator();
		}

		// Brings the playing states up to the current time, while this animation is enabled on an active object.
		internal void Sync()
		{
			Own();
			float now = Time.time;
			float elapsed = Mathf.Max(0f, now - lastSync);
			lastSync = now;
			if (elapsed <= 0f || !enabled || !gameObject.activeInHierarchy) { return; }
			foreach (AnimationState state in states) { state.Advance(elapsed); }
		}

		// A copied Animation (Instantiate copies the list) gets states of its own.
		private void Own()
		{
			if (states.Count > 0 && states[0].owner != this)
			{
				states = states.ConvertAll(state => state.CopyFor(this));
			}
		}
	}
}
