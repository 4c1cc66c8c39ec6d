/*
 * Keeps the player's audio and language choices in serialized fields and exposes them through
 * properties whose setters push each change outward. Each setter writes its backing field first,
 * then copies the value into the static Data store (or Localization for language), and for mute
 * and volume changes calls Scripts.audioManager with the value it just stored. Getters only return
 * the backing field. Voices is stored with no other effect.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AudioGameSettings {
    [HideInInspector]
    public List<string> ignoreItems = new List<string>();

    [SerializeField, ReadOnly]
    bool Mute = false;

    [SerializeField, ReadOnly]
    bool Music = true;
    
    [SerializeField, ReadOnly]
    float MusicVolume = 0.5f;

    [SerializeField, ReadOnly]
    bool SoundEffects = true;
    
    [SerializeField, ReadOnly]
    float SoundEffectsVolume = 0.5f;

    [SerializeField, ReadOnly]
    bool Voices = true;

    [SerializeField, ReadOnly]
    string Language = "English (US)";

    public bool mute {
        get {
            return Mute;
        }
        set {
            Mute = value;
            // Data.muteAllSound must be written before MuteAll runs, because MuteAll's unmute
            // branch reads the Data.music and Data.sfx flags rather than this object's fields.
            Data.muteAllSound = Mute;
            MuteAll(Data.muteAllSound);
        }
    }

    public bool music {
        get {
            return Music;
        }
        set {
            Music = value;
            Data.music = Music;
            // The flag is negated here because enabled means not muted: music = true calls
            // MuteMusic(false).
            MuteMusic(!Data.music);
        }
    }

    public float musicVolume {
        get {
            return MusicVolume;
        }
        set {
            MusicVolume = value;
            Data.musicVolume = MusicVolume;
            // The volume is passed on unchanged; nothing here clamps it to a range.
            Scripts.audioManager.MusicVolume(Data.musicVolume);
        }
    }

    public bool soundEffects {
        get {
            return SoundEffects;
        }
        set {
            SoundEffects = value;
            Data.sfx = SoundEffects;
            MuteSFX(!Data.sfx);
        }
    }

    public float soundEffectsVolume {
        get {
            return SoundEffectsVolume;
        }
        set {
            SoundEffectsVolume = value;
            Data.sfxVolume = SoundEffectsVolume;
            Scripts.audioManager.SFXVolume (Data.sfxVolume);
        }
    }

    public bool voices {
        get {
            return Voices;
        }
        set {
            Voices = value;
        }
    }

    public string language {
        get {
            return Language;
        }
        set {
            Language = value;
            Localization.language = Language;
        }
    }

    /// <summary>
    /// Muting silences everything in one call. Unmuting restores only the channels whose Data flag
    /// is on. For example, with Data.music false and Data.sfx true, mute = false unmutes sound
    /// effects but leaves music muted. When Scripts.audioManager is null, nothing is sent.
    /// </summary>
    void MuteAll(bool aState) {
        if (Scripts.audioManager != null) {
            if (aState) {
                Scripts.audioManager.MuteAll(aState);
            }
            else {
                if (Data.music && !aState) {
                    Scripts.audioManager.MuteMusic(aState);
                }
                if (Data.sfx && !aState) {
                    Scripts.audioManager.MuteSFX(aState);
                }
            }
        }
    }

    /// <summary>
    /// The null check lets these setters run before an audio manager exists; the value is still
    /// kept in Data.
    /// </summary>
    void MuteMusic(bool aState) {
        if (Scripts.audioManager != null) {
            Scripts.audioManager.MuteMusic(aState);
        }
    }

    void MuteSFX(bool aState) {
        if (Scripts.audioManager != null) {
            Scripts.audioManager.MuteSFX(aState);
        }
    }

    public void UpdateIgnoreList() {
    }
}
