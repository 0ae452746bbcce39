/*
 * Editor asset describing one construction priority level. It holds a Guid id and nested gameplay
 * data made of an icon and an integer value, and it is created from the asset menu.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using System;

[CreateAssetMenu(menuName = "Snowtopia/Gameplay/Building/Construction/Priority", fileName = "Construction - Priority data - {Name}")]
public class ConstructionPriorityData : SerializedScriptableObject
{
    public Guid Id;
    public ConstructionPriority Data = new ConstructionPriority();

    public class ConstructionPriority
    {

        [TitleGroup("Gameplay")]
        [SerializeField]
        public Sprite Icon;

        [TitleGroup("Gameplay")]
        public int Value;
    }
}
