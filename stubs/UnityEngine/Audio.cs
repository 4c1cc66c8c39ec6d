// Stand-in for Unity's AudioSource, AudioClip and AudioListener (engine not rebuilt): nothing is heard, and nothing
// asks a source whether it plays. The settings keep the values set.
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
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float spatialBlend { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;

		public void Play()
		{
		}

		public void Stop()
		{
		}
	}
}
