/*
 * Gathers into one inspector view the references to each subsystem's data asset, the layer masks,
 * the time scale and the marching-squares contour table. Its only logic runs in OnEnable and keeps
 * ContourEntries at 16 entries, one flag for each corner configuration of a marching-squares cell
 * (four corners with two states each).
 */
using UnityEngine;
using SpiritLand.BuildingSystem;

[CreateAssetMenu(menuName = "Snowtopia/GameData")]
public class GameData : Sirenix.OdinInspector.SerializedScriptableObject
{
    #region Satisfaction
    [Sirenix.OdinInspector.TitleGroup("Satisfaction")]
    public VisitorSatisfactionCoefficients SatisfactionParameters;
    [Sirenix.OdinInspector.TitleGroup("Satisfaction")]
    public VisitorSatisfactionRange SatisfactionRange;
    #endregion

    #region Buildings
    [Sirenix.OdinInspector.TitleGroup("Buildings")]
    public BuildingData BuildingsData;
    #endregion

    #region Slopes
    [Sirenix.OdinInspector.TitleGroup("Slopes")]
    public SlopeData SlopeData;
    #endregion 

    #region Lifts
    [Sirenix.OdinInspector.TitleGroup("Lift")]
    public LiftData LiftData;
    #endregion

    #region Visitors
    [Sirenix.OdinInspector.TitleGroup("Visitors")]
    public VisitorsData VisitorsData;
    #endregion

    #region Researches
    [Sirenix.OdinInspector.TitleGroup("Research")]
    public TechTreeData ResearchesData;
    #endregion

    #region Influences
    [Sirenix.OdinInspector.TitleGroup("Influence")]
    public InfluenceData InfluenceData;
    #endregion

    #region Time
    [Sirenix.OdinInspector.TitleGroup("Time")]
    public float RealtimeSecondsPerHours = 90;
    #endregion

    #region Layers
    [Sirenix.OdinInspector.TitleGroup("Layers")]
    public GameLayers Layers;
    #endregion

    #region Marching square
    [Sirenix.OdinInspector.TitleGroup("MarchingSquare")]
    public bool[] ContourEntries;
    private void OnEnable()
    {
        // Array.Resize creates a 16-element array when the field is null and otherwise pads with
        // false or truncates, so a case index from 0 to 15 always stays in range.
        if (ContourEntries == null || ContourEntries.Length != 16)
            System.Array.Resize(ref ContourEntries, 16);
    }
    #endregion
}
