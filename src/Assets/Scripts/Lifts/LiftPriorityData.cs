/*
 * A designer-made asset that gives a lift priority level an Id, an icon and the integer value
 * stored in saves.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "Snowtopia/Gameplay/Lift/Priority", fileName = "Lift - Priority data - {Name}")]
public class LiftPriorityData : SerializedScriptableObject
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
