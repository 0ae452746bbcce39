/*
 * Asset pairing a sprite with a color for use as an icon.
 */
using UnityEngine;

public class InterfaceIcon : ScriptableObject
{
    public Sprite Sprite;
    public Color Color;
}
