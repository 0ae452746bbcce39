/*
 * Per-chair state; LiftChairSystem treats Time below 0.5 as uphill.
 */
using System;
using DORBEDEX;
using UnityEngine;

public class LiftChairData
{
    public int Index;
    public int Capacity;
    public LiftChairComponent Component;
    public IAgentAttachementTarget[] AttachementTargets;
    public float Time;
}
