using UnityEngine;

/// <summary>
/// A sound started by the AudioManager. Each sound has its own object: a child of the audio holder
/// for 2D sounds, a child of the target for 3D sounds, so a 3D sound follows its target and ends
/// with it (audioSource then compares equal to null).
/// </summary>
public class SFX3DData
{
	public AudioSource audioSource;
	public GameObject gameObject;
	// The volume asked for, before the sound effects volume setting is applied.
	public float volume = 1f;
	
	/// <summary>
	/// Stops the sound and removes its object at the end of the frame, as Unity destroys; until
	/// then the source can still be set (an engine sound's Update may run after its unit's
	/// controller destroyed it). Safe on an unused instance and when called again.
	/// </summary>
	public void Destroy()
	{
		if(audioSource != null) audioSource.Stop();
		if(gameObject != null) Object.Destroy(gameObject);
	}
}
