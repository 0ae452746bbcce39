/*
 * Influence map values readable by world position, with a texture and a SyncTexture call.
 */
using UnityEngine;

public interface IInfluenceMapValue
{
    float this[Vector2 position] { get; }
    Texture2D Texture { get; }

    void SyncTexture();
}

public enum InfluenceColors
{
    Nature,
    Attractivness,
    Security,
}

public enum InfluenceSize
{
    Small,
    Medium,
    Large,
}
