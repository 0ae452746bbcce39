/*
 * Versioned save record of one agent's zone crossing: start position, exit node Guid, distance and
 * elapsed time.
 */
using System;
using UnityEngine;

public class ZoneAgentSystemSaveData
{
    [SaveVersion(1)]
    public class V1 : ISaveDataBlockVersion
    {
        public Vector2 From;
        public Guid ExitNode;
        public float Distance;
        public float CurrentTime;
    }
}
