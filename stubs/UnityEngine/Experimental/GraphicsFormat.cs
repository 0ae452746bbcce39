// Stand-in for UnityEngine.Experimental.Rendering (Unity engine): texture format enums.
using System;

namespace UnityEngine.Experimental.Rendering
{
    public enum GraphicsFormat
    {
        None = 0,
        R8_UNorm = 5,
        R8G8B8A8_UNorm = 8,
        R16_SFloat = 45,
        R32_SFloat = 49,
        R16G16B16A16_SFloat = 48,
        R32G32B32A32_SFloat = 52
    }

    [Flags]
    public enum TextureCreationFlags
    {
        None = 0,
        MipChain = 1,
        Crunch = 64
    }
}
