/*
 * Holds the left and right cable point transformation matrices as a pair.
 */
using UnityEngine;

public class CablePointMatrices
{
    public Matrix4x4 LeftCablePointMatrix;
    public Matrix4x4 RightCablePointMatrix;
}
