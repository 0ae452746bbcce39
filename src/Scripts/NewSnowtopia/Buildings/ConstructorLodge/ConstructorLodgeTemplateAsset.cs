/*
 * Editable asset holding a constructor lodge's base stats. It is created from the Unity asset menu
 * and grouped in the inspector by Odin attributes.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using SpiritLand.BuildingSystem;

[CreateAssetMenu(fileName = "Constructor Lodge - Data", menuName = "Snowtopia/Gameplay/Constructor Lodge/Template")]
public class ConstructorLodgeTemplateAsset : BuildingTemplateAsset
{
    [TitleGroup("Workers")]
    public int WorkerCount = 2;

    /// <summary>
    /// Base agent count. The runtime data adds a rounded-up modifier and never returns fewer than
    /// one.
    /// </summary>
    [TitleGroup("Constructor")]
    public int ConstructorCount = 1;

    [TitleGroup("Constructor")]
    [SuffixLabel("Construction unity/hours in game")]
    public float WorkSpeed = 1;

    [TitleGroup("Constructor")]
    [SuffixLabel("Meter/Hour in game time")]
    public float MoveSpeed = 1;

    [TitleGroup("Constructor")]
    [SuffixLabel("Meter")]
    public int Autonomy = 600;
}
