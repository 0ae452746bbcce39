/*
 * A channel's level and mute flag, stored independently.
 */
using System;

[Serializable]
public struct VolumeInfo
{
    // 0..1
    public float Volume;
    public bool IsMuted;
}
