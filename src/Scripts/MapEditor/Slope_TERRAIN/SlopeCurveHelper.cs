/*
 * Turns fromDir by 1.5 times its signed angle to the target, capped at 135 degrees once that angle
 * reaches 90.
 */
using DORBEDEX;
using DORBEDEX.Unity;
using UnityEngine;

public static class SlopeCurveHelper
{
  public static Vector2 CursorDirection(Vector2 from, Vector2 fromDir, Vector2 to)
  {
    float angle = Vector2.SignedAngle(fromDir, to - from) * ((float) System.Math.PI / 180f);
    float rotation = Unit.MapClamped(0.0f, 1.57079637f, 0.0f, 3.14159274f * Mathf.Sign(angle), Mathf.Abs(angle));
    return VectorHelper.Rotate(fromDir, rotation * 0.75f);
  }
}
