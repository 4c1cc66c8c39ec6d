// Stand-in for Unity's AudioSource, AudioClip and AudioListener (engine not rebuilt): nothing is heard. The settings
// keep the values set; a source plays from Play until Stop, and a non-looping clip ends after its length (timed on
// real time, as audio plays on while the game's time scale is 0).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		// Clip assets are not loaded; a loaded placeholder lasts one second.
		internal AudioClip()
		{
			length = 1f;
		}

		public float length { get; private set; }
	}

	public class AudioListener : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		private bool playing;
		private bool paused;
		// The source's position in the clip and the real time it was last brought up to date.
		private float position;
		private float lastSync;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float spatialBlend { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;

		public bool isPlaying { get { Sync(); return playing && !paused; } }
		public float time { get { Sync(); return Mathf.Max(0f, position); } set { Sync(); position = value; } }

		// Without a clip there is nothing to play.
		public void Play()
		{
			PlayDelayed(0f);
		}

		// The source counts as playing during the delay; its time starts once the delay is over.
		public void PlayDelayed(float aDelay)
		{
			Sync();
			playing = clip != null;
			paused = false;
			position = -Mathf.Max(0f, aDelay);
		}

		// A one-shot plays over the current clip without changing it.
		public void PlayOneShot(AudioClip aClip, float aVolumeScale = 1f)
		{
		}

		public void Stop()
		{
			Sync();
			playing = false;
			paused = false;
			position = 0f;
		}

		public void Pause()
		{
			Sync();
			paused = playing;
		}

		public void UnPause()
		{
			Sync();
			paused = false;
		}

		private void Sync()
		{
			float now = Time.realtimeSinceStartup;
			float elapsed = Mathf.Max(0f, now - lastSync);
			lastSync = now;
			if (!playing || paused) { return; }
			position += elapsed * Mathf.Abs(pitch);
			float length = clip != null ? clip.length : 0f;
			if (length <= 0f || position < 0f) { return; }
			if (loop)
			{
				position %= length;
			}
			else if (position >= length)
			{
				playing = false;
				position = 0f;
			}
		}
	}
}
