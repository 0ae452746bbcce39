/*
 * Asset holding one quality band: a name, a percentage range, and the point within that range at
 * which the quality needs an intervention. SlopeData.GetQuality selects bands by range.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "Snowtopia/Gameplay/Slope/Quality", fileName = "Slope - Quality - {Name}")]
public class SlopeQualityData : SerializedScriptableObject
{
    public struct QualityData
    {
        [TitleGroup("Gameplay")]
        public string Name;

        [TitleGroup("Gameplay")]
        [Tooltip("Range of the pourcentage [0-100]% of the quality")]
        public Range Range;

        [Tooltip("Percentage of the current range when the quality need a intervention.\nExemple : 50% of a range [60-80] will be 75")]
        public float InterventionPercentage; //Percentage of the current range when the quality need a intervention
        //Exemple : 50% of a range [60-80] will be 75
        internal float InterventionValue { get { return Range.MinValue + ((Range.MaxValue - Range.MinValue) * (InterventionPercentage / 100)); } }
        /// <summary>
        /// InterventionValue is MinValue plus the given percentage of the span, e.g. 60 + (80 − 60)
        /// × 0.5 = 70 for range 60–80 at 50%. This property divides that by 100, giving 0.7.
        /// </summary>
        internal float InterventionValueNormalized { get { return (InterventionValue / 100); } }
    }

    public Guid Id;
    public QualityData Data;
}
