/*
 * Slope geometry and classification types: curve queries by a time parameter, placement feedback,
 * construction stages, difficulty ratings and point records with borders or directions.
 */
using UnityEngine;

public interface ISlopeCurveGeometry
{
    float GetClosestTime(Vector2 position);
    Vector3 GetCenterAtTime(float time);
    Vector3 GetDirectionAtTime(float time);
}

public interface ISlopePlacement
{
    Vector2 Position { get; }

    void DrawFeedback();
}

public enum SlopeConstructionState
{
    Creation,
    Modification,
    Created,
}

public enum SlopeRating
{
    /// <summary>
    /// None is -1, so Flat takes 0 and the other ratings count up from there.
    /// </summary>
    None = -1,
    Flat,
    Easy,
    Medium,
    Hard,
    VeryHard,
}

public struct PositionAndBorders2D
{
    public Vector2 Center;
    public Vector2 LeftBorder;
    public Vector2 RightBorder;
}

public struct PositionAndDirection3D
{
    public Vector3 Position;
    public Vector3 Direction;
}
