using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays music on one channel and sound effects on their own AudioSources. Clips are loaded from
/// "Audio/SFX/" + path and "Audio/Music/" + name. Music and effects follow Data.music, Data.sfx,
/// Data.muteAllSound and the two volume settings.
/// </summary>
[System.Serializable]
public class AudioManager
{
	public GameObject audioHolder;
	public AudioSource musicSource;
	public List<SFX3DData> sounds = new List<SFX3DData>();
	
	public bool musicMuted = false;
	public bool sfxMuted = false;
	
	// The volume the current track was started with, before the music volume setting.
	private float musicTrackVolume = 1f;
	
	// Sets that keep playing until they are stopped, next to every clip whose name ends in "Loop".
	private static List<string> loopingSets = new List<string>{"MonsterPowerUp","MonsterMinions","UnitCrashEffect"};
	
	/// <summary>
	/// Creates the "_Audio" holder, kept across scenes, with its music channel.
	/// </summary>
	public void Initialize()
	{
		Debug.Log("[AudioManager] Initialize()");
		
		audioHolder = GameObject.Find("_Audio");
		if(audioHolder == null)
		{
			audioHolder = new GameObject("_Audio");
			Object.DontDestroyOnLoad(audioHolder);
		}
		
		Transform music = audioHolder.transform.Find("Music");
		if(music == null)
		{
			GameObject musicObject = new GameObject("Music");
			musicObject.transform.parent = audioHolder.transform;
			music = musicObject.transform;
		}
		musicSource = music.gameObject.GetComponent<AudioSource>();
		if(musicSource == null) musicSource = music.gameObject.AddComponent<AudioSource>();
		musicSource.playOnAwake = false;
		musicSource.spatialBlend = 0f;
		
		musicMuted = !Data.music || Data.muteAllSound;
		sfxMuted = !Data.sfx || Data.muteAllSound;
		musicSource.mute = musicMuted;
	}
	
	public AudioSource PlaySFX(string aPath)
	{
		return PlaySFX(aPath, 1f, 0);
	}
	
	public AudioSource PlaySFX(string aPath, float aVolume)
	{
		return PlaySFX(aPath, aVolume, 0);
	}
	
	/// <summary>
	/// Plays a 2D sound. aLoops -1 plays it until it is stopped by name, by StopAllSFX or by
	/// destroying the returned AudioSource; 0 plays it once.
	/// </summary>
	public AudioSource PlaySFX(string aPath, float aVolume, int aLoops)
	{
		CheckHolder();
		SFX3DData sound = AddSFX(aPath, audioHolder, aVolume, aLoops == -1);
		sound.audioSource.spatialBlend = 0f;
		return sound.audioSource;
	}
	
	public SFX3DData PlaySFX3D(string aPath, GameObject aTarget)
	{
		return PlaySFX3D(aPath, aTarget, "None");
	}
	
	/// <summary>
	/// Plays a positional sound on aTarget. The sound set picks how far it carries and whether it
	/// loops; an unknown set (or "None") is heard like "Medium". Never returns null.
	/// </summary>
	public SFX3DData PlaySFX3D(string aPath, GameObject aTarget, string aSoundSet)
	{
		CheckHolder();
		string clipName = GetClipName(aPath);
		bool loop = clipName.EndsWith("Loop") || loopingSets.Contains(aSoundSet);
		
		SFX3DData sound = AddSFX(aPath, aTarget != null ? aTarget : audioHolder, 1f, loop);
		sound.audioSource.spatialBlend = 1f;
		
		// Medium, and every set not listed below.
		float minDistance = 10f;
		float maxDistance = 250f;
		switch(aSoundSet)
		{
			case "Small":
			case "Civilian":
			case "ManGun":
			case "ManJetPackLoop":
			case "ManJetPackStartStop":
			case "DestructibleSwish":
				minDistance = 5f;
				maxDistance = 100f;
				break;
			case "Large":
			case "JetFighter":
			case "Zeppelin":
			case "IonCannonBurst":
			case "ExplosionArtillery":
			case "ExplosionAirstrike":
			case "DestructibleBuildingShake":
			case "DestructibleBuildingDestroy":
				minDistance = 30f;
				maxDistance = 600f;
				break;
			case "Nuke":
				minDistance = 100f;
				maxDistance = 3000f;
				break;
			default:
				// Monster sounds carry across the city.
				if(aSoundSet.StartsWith("Monster"))
				{
					minDistance = 50f;
					maxDistance = 1000f;
				}
				break;
		}
		sound.audioSource.minDistance = minDistance;
		sound.audioSource.maxDistance = maxDistance;
		
		return sound;
	}
	
	/// <summary>
	/// Stops every playing sound, 2D or 3D, whose clip name is aClipName (the last part of its path).
	/// </summary>
	public void StopSFX(string aClipName)
	{
		foreach(SFX3DData sound in sounds)
		{
			if(sound.gameObject != null && sound.gameObject.name == aClipName)
			{
				sound.Destroy();
			}
		}
		RemoveEndedSounds();
	}
	
	public void StopAllSFX()
	{
		foreach(SFX3DData sound in sounds)
		{
			sound.Destroy();
		}
		sounds = new List<SFX3DData>();
	}
	
	public void PlayMusic(string aName, float aVolume)
	{
		PlayMusic(aName, aVolume, 0);
	}
	
	/// <summary>
	/// Replaces the current track. aLoops -1 repeats it until the music is stopped.
	/// </summary>
	public void PlayMusic(string aName, float aVolume, int aLoops)
	{
		CheckHolder();
		AudioClip clip = xResources.Load<AudioClip>("Audio/Music/" + aName);
		if(clip == null) Debug.LogWarning("[AudioManager] PlayMusic(). Missing music " + aName);
		
		musicTrackVolume = aVolume;
		musicSource.Stop();
		musicSource.clip = clip;
		musicSource.loop = (aLoops == -1);
		musicSource.volume = musicTrackVolume * Data.musicVolume;
		musicSource.mute = musicMuted;
		musicSource.Play();
	}
	
	public void StopAllMusic()
	{
		CheckHolder();
		musicSource.Stop();
		musicSource.clip = null;
	}
	
	/// <summary>
	/// True mutes both music and sound effects. Unmuting is done per channel with MuteMusic and
	/// MuteSFX, so a channel that is switched off stays silent.
	/// </summary>
	public void MuteAll(bool aState)
	{
		MuteMusic(aState);
		MuteSFX(aState);
	}
	
	public void MuteMusic(bool aState)
	{
		CheckHolder();
		musicMuted = aState;
		musicSource.mute = musicMuted;
	}
	
	public void MuteSFX(bool aState)
	{
		sfxMuted = aState;
		RemoveEndedSounds();
		foreach(SFX3DData sound in sounds)
		{
			sound.audioSource.mute = sfxMuted;
		}
	}
	
	public void MusicVolume(float aVolume)
	{
		CheckHolder();
		musicSource.volume = musicTrackVolume * aVolume;
	}
	
	public void SFXVolume(float aVolume)
	{
		RemoveEndedSounds();
		foreach(SFX3DData sound in sounds)
		{
			sound.audioSource.volume = sound.volume * aVolume;
		}
	}
	
	/// <summary>
	/// Creates the sound's own object under aParent and starts it. A one-shot removes itself when its
	/// clip ends; a missing clip still gives a (silent) source, so callers can keep and change it.
	/// </summary>
	private SFX3DData AddSFX(string aPath, GameObject aParent, float aVolume, bool aLoop)
	{
		RemoveEndedSounds();
		
		string clipName = GetClipName(aPath);
		AudioClip clip = null;
		// "None" is the data default for "no sound".
		if(clipName != "None")
		{
			string path = "Audio/SFX/" + aPath;
			// Warned once per clip; the cache keeps the missing clip as null.
			bool known = Data.cachedResources.ContainsKey(path);
			clip = xResources.Load<AudioClip>(path);
			if(clip == null && !known) Debug.LogWarning("[AudioManager] Missing sound " + aPath);
		}
		
		SFX3DData sound = new SFX3DData();
		sound.gameObject = new GameObject(clipName);
		sound.gameObject.transform.parent = aParent.transform;
		sound.gameObject.transform.localPosition = Vector3.zero;
		sound.volume = aVolume;
		
		sound.audioSource = sound.gameObject.AddComponent<AudioSource>();
		sound.audioSource.playOnAwake = false;
		sound.audioSource.clip = clip;
		sound.audioSource.loop = aLoop;
		sound.audioSource.volume = aVolume * Data.sfxVolume;
		sound.audioSource.mute = sfxMuted;
		sound.audioSource.Play();
		
		if(!aLoop)
		{
			Object.Destroy(sound.gameObject, clip != null ? clip.length : 0f);
		}
		
		sounds.Add(sound);
		return sound;
	}
	
	/// <summary>
	/// Forgets sounds that ended, were stopped or lost their target. A sound whose AudioSource was
	/// destroyed by its caller loses its empty object here.
	/// </summary>
	private void RemoveEndedSounds()
	{
		List<SFX3DData> playing = new List<SFX3DData>();
		foreach(SFX3DData sound in sounds)
		{
			if(sound.audioSource != null && sound.gameObject != null)
			{
				playing.Add(sound);
			}
			else
			{
				sound.Destroy();
			}
		}
		sounds = playing;
	}
	
	/// <summary>
	/// The holder is kept across scenes; this rebuilds it if it was destroyed anyway.
	/// </summary>
	private void CheckHolder()
	{
		if(audioHolder == null || musicSource == null) Initialize();
	}
	
	private string GetClipName(string aPath)
	{
		return aPath.Substring(aPath.LastIndexOf('/') + 1);
	}
}
