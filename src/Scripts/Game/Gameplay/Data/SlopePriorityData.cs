/*
 * Asset wrapping one priority level, made of an icon and an integer value. SlopeData.GetPriority
 * matches entries by that integer value.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "Snowtopia/Gameplay/Slope/Priority", fileName = "Slope - Priority data - {Name}")]
public class SlopePriorityData : SerializedScriptableObject
{
    public struct PriorityData
    {
        [TitleGroup("Gameplay")]
        public Sprite Icon;

        [TitleGroup("Gameplay")]
        public int Value;
    }

    public Guid Id;
    public PriorityData Data;
}
