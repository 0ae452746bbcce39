/*
 * Abstract asset that exposes an integer position for the tech tree.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public abstract class ATechTreePosition : SerializedScriptableObject
{
    public abstract int Position { get; }
}
