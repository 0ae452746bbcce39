/*
 * Parallel transform job that writes the position and rotation at each index to the matching
 * transform of the scheduled TransformAccessArray.
 */
using UnityEngine;
using UnityEngine.Jobs;
using Unity.Collections;


public struct ApplyTransformJob : IJobParallelForTransform
{
    [ReadOnly]
    public NativeList<Vector3> Positions;
    [ReadOnly]
    public NativeList<Quaternion> Rotations;

    public void Execute(int index, TransformAccess transform)
    {
        transform.position = this.Positions[index];
        transform.rotation = this.Rotations[index];
    }
}
