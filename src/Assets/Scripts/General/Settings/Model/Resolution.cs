using System;

// Screen resolution in pixels (the game's own, UnityEngine.Resolution has width/height)
[Serializable]
public struct Resolution
{
    public int x;
    public int y;

    public override string ToString()
    {
        return x + " x " + y;
    }
}
