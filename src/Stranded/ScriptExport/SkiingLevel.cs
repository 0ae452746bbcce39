using System;

/// <summary>
/// Skiing difficulty of a slope, or skill of a skier, on one scale: two points between slope ratings
/// </summary>
[Serializable]
public struct SkiingLevel
{
    public static readonly SkiingLevel Flat = new SkiingLevel(0f);
    public static readonly SkiingLevel Easy = new SkiingLevel(2f);
    public static readonly SkiingLevel Medium = new SkiingLevel(4f);
    public static readonly SkiingLevel Hard = new SkiingLevel(6f);
    public static readonly SkiingLevel VeryHard = new SkiingLevel(8f);
    public static readonly SkiingLevel Hardest = new SkiingLevel(10f);

    public float Value;

    public SkiingLevel(float a_value)
    {
        Value = a_value;
    }
}
