/*
 * Serializable input for LiftBuilder.Build: either an entry alone, oriented by EntryDirection, or
 * an entry and an exit. The Has flags record which positions were set.
 */
using System;
using UnityEngine;

[Serializable]
public class LiftBuildParameters
{
    public Vector2 EntryPosition;
    public Vector2 ExitPosition;
    public Vector2 EntryDirection;
    public bool HasEntry;
    public bool HasExit;

    public LiftBuildParameters()
    {
        
    }

    public LiftBuildParameters(Vector2 entryPosition)
    {
        EntryPosition = entryPosition;
        HasEntry = true;
    }
    
    public LiftBuildParameters(Vector2 entryPosition, Vector2 exitPosition)
    {
        EntryPosition = entryPosition;
        HasEntry = true;
        ExitPosition = exitPosition;
        HasExit = true;
    }
}
