/*
 * Display settings. Verification snaps the values back into what GameSettingsUtil offers. Equality
 * compares the resolution size, screen mode, quality and vsync.
 */
using System;

[Serializable]
public struct GraphicSettingsData
{
    public enum ScreenModes
    {
        FullScreen,
        Windowed,
        Borderless,
    }

    public Resolution Resolution;
    public ScreenModes ScreenMode;
    public int QualityLevel;
    public bool VSync;

    public GraphicSettingsData SetDefault()
    {
        Resolution[] _resolutions = GameSettingsUtil.HandledResolutions;
        // The default resolution is the last entry of HandledResolutions.
        Resolution = _resolutions[_resolutions.Length - 1];
        ScreenMode = ScreenModes.FullScreen;
        QualityLevel = GameSettingsUtil.GetMaxQualityLevel - 1;
        VSync = true;
        return this;
    }

    public GraphicSettingsData Verification()
    {
        Resolution[] _resolutions = GameSettingsUtil.HandledResolutions;
        if (Array.IndexOf(_resolutions, Resolution) < 0)
        {
            Resolution = _resolutions[_resolutions.Length - 1];
        }
        // An integer in saved data that isn't a defined mode falls back to FullScreen.
        if (!Enum.IsDefined(typeof(ScreenModes), ScreenMode))
        {
            ScreenMode = ScreenModes.FullScreen;
        }
        // Quality is clamped into 0..max-1: with a max of 4, a 7 becomes 3 and a -1 becomes 0.
        QualityLevel = Math.Max(0, Math.Min(QualityLevel, GameSettingsUtil.GetMaxQualityLevel - 1));
        return this;
    }

    public static bool operator ==(GraphicSettingsData a, GraphicSettingsData b)
    {
        return a.Resolution.x == b.Resolution.x && a.Resolution.y == b.Resolution.y && a.ScreenMode == b.ScreenMode
            && a.QualityLevel == b.QualityLevel && a.VSync == b.VSync;
    }

    public static bool operator !=(GraphicSettingsData a, GraphicSettingsData b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        return obj is GraphicSettingsData other && this == other;
    }

    public override int GetHashCode()
    {
        // The hash uses the same fields as ==, so equal settings hash alike.
        return HashCode.Combine(Resolution.x, Resolution.y, ScreenMode, QualityLevel, VSync);
    }
}
