/*
 * Editor asset holding the base stats of a snowgroomer warehouse. SnowgroomerWharehouseRuntimeData
 * adds modifier values to these stats.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using SpiritLand.BuildingSystem;

[CreateAssetMenu(menuName = "Snowtopia/Gameplay/Snowgroomer Wharehouse/Template", fileName = "Snowgroomer Wharehouse - Data")]
public class SnowgroomerWharehouseTemplateAsset : BuildingTemplateAsset
{
    [TitleGroup("Workers")]

    public int WorkerCount = 2;

    [TitleGroup("Snowgroomer")]

    public int SnowgroomerCount = 1;

    [TitleGroup("Snowgroomer")]
    [Tooltip("Unit : Meter/Hour in game time")]
    public int Autonomy = 2000;

    [TitleGroup("Snowgroomer")]
    [Tooltip("Unit : Meter/Hour in game time")]
    public float MoveSpeed = 1f;

    [TitleGroup("Snowgroomer")]
    [Tooltip("\n" +
        "- Unit : Hour in game time")]
    public float QualityHoursReference = 1;

    [TitleGroup("Snowgroomer")]
    [Tooltip("\n" +
        "- Unit : Meter\n")]
    public float QualityLengthReference = 100;

    /// <summary>
    /// Meters per game hour, derived from the two quality references: the defaults give 100 / 1 =
    /// 100. A QualityHoursReference of 0 gives infinity under float division.
    /// </summary>
    internal float WorkSpeedPerMeter { get { return QualityLengthReference / QualityHoursReference; } }
}
