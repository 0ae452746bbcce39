/*
 * Holds the tunable data for a mechanic workshop building: worker and mechanic counts, how far and
 * how fast a mechanic travels, and a quality reference pair that becomes a work speed.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using SpiritLand.BuildingSystem;

[CreateAssetMenu(menuName = "Snowtopia/Gameplay/Mechanic Workshop/Template",
     fileName = "Mechanic Workshop - Data")]
public class MechanicWorkshopTemplateAsset : BuildingTemplateAsset
{
    #region Workers

    [TitleGroup("Workers")]
    public int WorkerCount = 2;

    #endregion

    #region Mechanic

    [TitleGroup("Mechanic")]
    public int MechanicCount = 2;

    [TitleGroup("Mechanic")]
    [Tooltip("Unit : Meter")]
    public int Autonomy = 600; // Unit : meter

    [TitleGroup("Mechanic")]
    [Tooltip("Unit : Meter/Hour in game time")]
    public float MoveSpeed = 1f; // Unit : Meter / Game Hour

    [TitleGroup("Mechanic")]
    [Tooltip("\n- Unit : Hour in game time")]
    public float QualityHoursReference = 1;//Units : Hours in game time

    [TitleGroup("Mechanic")]
    [Tooltip("\n- Unit : Meter\n")]
    public float QualityLengthReference = 100; //Units : meters

    /// <summary>
    /// Gives meters of work per game hour, so the defaults yield 100 / 1 = 100. A zero
    /// QualityHoursReference with a positive length gives infinity under float division.
    /// </summary>
    internal float WorkSpeedPerMeter
    {
        get
        {
            return QualityLengthReference / QualityHoursReference;
        }
    }
    #endregion
}
