/*
 * Defines one named occupancy band as an asset. SlopeData uses these as dictionary keys and picks
 * the band whose Values range contains a given density.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "Snowtopia/Gameplay/Slope/Occupency", fileName = "Slope - Occupency data")]
public class SlopeOccupencyData : SerializedScriptableObject
{
    [TitleGroup("Gameplay")]
    public string Name = "";

    [TitleGroup("Gameplay")]
    [Tooltip("Range of the pourcentage [0-100%] of the current occupency of a slope")]
    public Range Values = new Range(0, 100);

}
