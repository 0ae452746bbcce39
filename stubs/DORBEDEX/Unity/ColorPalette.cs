// Stand-in for DORBEDEX.Unity.ColorPalette (studio framework): named colour constants of the studio's debug palette.
using UnityEngine;

namespace DORBEDEX.Unity
{
    public static class ColorPalette
    {
        public static readonly Color White = new Color(1f, 1f, 1f, 1f);
        public static readonly Color LightGrey = new Color(0.8f, 0.8f, 0.8f, 1f);
        public static readonly Color DarkGrey = new Color(0.3f, 0.3f, 0.3f, 1f);
        public static readonly Color Red = new Color(0.9f, 0.15f, 0.15f, 1f);
        public static readonly Color Coral = new Color(1f, 0.5f, 0.31f, 1f);
        public static readonly Color Orange = new Color(1f, 0.6f, 0f, 1f);
        public static readonly Color SnowtopiaOrange = new Color(0.96f, 0.47f, 0.13f, 1f);
        public static readonly Color Yellow = new Color(1f, 0.9f, 0.1f, 1f);
        public static readonly Color YellowGreen = new Color(0.6f, 0.8f, 0.2f, 1f);
        public static readonly Color DeepGreen = new Color(0.1f, 0.5f, 0.25f, 1f);
        public static readonly Color PaleBlue = new Color(0.68f, 0.85f, 0.95f, 1f);
        public static readonly Color MediumBlue = new Color(0.2f, 0.4f, 0.85f, 1f);
    }
}
