using System;
using Sirenix.OdinInspector;
using UnityEngine;

// A kind of fall a visitor can have: its category and how long healing it takes.
[CreateAssetMenu(menuName = "Snowtopia/Gameplay/Visitors/Falling", fileName = "Falling - {NAME}")]
public class VisitorFallingData : SerializedScriptableObject
{
    [Tooltip("Identifier kept in the saves")]
    public Guid Id = Guid.NewGuid();
    public VisitorFallingTypeData Type;
    [SuffixLabel("game time hours", Overlay = false)]
    public float HealingTime;
}
