/*
 * Audio settings. SetDefault sets music to 0.8 and the other channels to full, all unmuted, with
 * no background play. Verification clamps each volume into 0..1. Both methods return the changed
 * copy.
 */
using System;
using UnityEngine;

[Serializable]
public struct AudioSettingsData
{
    public VolumeInfo Master;
    public VolumeInfo Music;
    public VolumeInfo Sfx;
    public bool AudioShouldPlayWhileInBackground;

    public AudioSettingsData SetDefault()
    {
        Master = new VolumeInfo { Volume = 1f, IsMuted = false };
        Music = new VolumeInfo { Volume = 0.8f, IsMuted = false };
        Sfx = new VolumeInfo { Volume = 1f, IsMuted = false };
        AudioShouldPlayWhileInBackground = false;
        return this;
    }

    public AudioSettingsData Verification()
    {
        Master.Volume = Mathf.Clamp01(Master.Volume);
        Music.Volume = Mathf.Clamp01(Music.Volume);
        Sfx.Volume = Mathf.Clamp01(Sfx.Volume);
        return this;
    }
}
