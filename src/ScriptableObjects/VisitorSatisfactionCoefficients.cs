/*
 * Turns visitor situations into satisfaction scores, using an editable asset of coefficients that
 * the computer class reads through Parameters, which must be assigned before the rating methods
 * run. Skill rating compares difficulty to skill, newness drops with repeat visits, continuity
 * rises with distance travelled, and waiting cost sums a per-period table built lazily on first
 * use.
 */
using System;
using System.Linq;
using DORBEDEX;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

[CreateAssetMenu(menuName = "Snowtopia/Gameplay/Satisfaction Coefficients")]
public class VisitorSatisfactionCoefficients : SerializedScriptableObject
{
    /// <summary>
    /// Low end of the variety-to-boredom factor in Newness, reached at variety -1; NewnessFactorMax
    /// is the value at variety 1.
    /// </summary>
    public float NewnessFactorMin;

    [TitleGroup("Base")]
    [SuffixLabel("meter")]
    public float ReferenceLength = 1.0f;
    [TitleGroup("Waiting Lines")]
    [SuffixLabel("seconds")]
    public float WaitingLineTimePeriod = 30.0f;
    /// <summary>
    /// Continuity blends each Min value with its Max value by how much continuity the visitor
    /// needs.
    /// </summary>
    [TitleGroup("Continuity")]
    public float FactorContinuityStartMin = 1.0f;
    public float FactorContinuityEndMin = 2.0f;
    [MinValue(0)]
    [SuffixLabel("meters")]
    public float DistanceToReachContinuityEndFactorMin = 200.0f;
    public float FactorContinuityStartMax = 0.8f;
    public float FactorContinuityEndMax = 4.0f;
    [MinValue(0)]
    [SuffixLabel("meters")]
    public float DistanceToReachContinuityEndFactorMax = 500.0f;

    [TitleGroup("Challenge")]
    [MinValue(0)]
    [MaxValue(10)]
    public float ChallengeAboveSkillDeviation = 8.0f;
    [MinValue(0)]
    [MaxValue(10)]
    public float ChallengeUnderSkillDeviation = 4.0f;

    [TitleGroup("Boredom")]
    [MinValue(0)]
    [MaxValue(1)]
    public float MaximumBoredomPenalty = 0.8f;
    public float NewnessFactorMax = 2.0f;
    public int SlopeCountToFullyBored = 5;

    [TitleGroup("Other")]
    [SuffixLabel("meter")]
    public float DistancePerOneSatisfaction = 5.0f;
}

public class VisitorSatisfactionComputer
{
    public VisitorSatisfactionCoefficients Parameters;

    public float SkillRating(SkiingLevel skill, SkiingLevel difficulty, float challenge, float tolerance)
    {
        // A one-level dead zone counts as a perfect match: skill 2 against difficulty 2.8 shrinks
        // diff to 0 and returns 1, while difficulty 4.5 leaves 1.5.
        float diff = difficulty.Value - skill.Value;

        float offSetReference = 1.0f;

        if(diff > 0)
        {
            diff = Math.Max(0.0f, diff - offSetReference);
        }
        if(diff < 0)
        {
            diff = Math.Min(0.0f, diff + offSetReference);
        }

        if(diff == 0.0f)
            return 1.0f;

        if (diff > 0.0f)
        {
            // Higher challenge shrinks the gap before the bell lookup, so challenge 1 turns 1.5
            // into 0.15.
            float challengeUnit = (float)Math.Pow(10, -challenge);

            float bell = Unit.BellFallout(Parameters.ChallengeAboveSkillDeviation, diff * challengeUnit);
            return (Unit.MapTo(-1, 1, bell));
        }
        else
        {
            // Here the exponent is positive, so higher tolerance enlarges the gap instead.
            float toleranceUnit = (float)Math.Pow(10, tolerance);
            return (Unit.BellFallout(Parameters.ChallengeUnderSkillDeviation, diff * toleranceUnit));
        }
    }

    public float Newness(int timeVisited, float variety = 0.0f)
    {
        // With defaults and variety 1 the factor is 2, so one visit counts as 2 of the 5, giving 1
        // - 0.8 * 2 / 5 = 0.68.
        float boredFactor = Unit.MapClamped(-1, 1, Parameters.NewnessFactorMin, Parameters.NewnessFactorMax, variety);

        return Unit.MapClamped(
            0, 
            Parameters.SlopeCountToFullyBored,
            1, 
            (1.0f - Parameters.MaximumBoredomPenalty),
            timeVisited * boredFactor);
    }

    public float Continuity(float a_distanceCumulatedTraveled, float a_continuityNeeded = 0.0f)
    {
        float continuityFactor = Unit.MapClamped(-1, 1, 0, 1, a_continuityNeeded);

        // With defaults and need 0 the blend is 0.5: end distance 350, factors 0.9 to 3.0, so 175
        // meters gives 1.95.
        float distanceEnd = Mathf.Lerp(Parameters.DistanceToReachContinuityEndFactorMin, Parameters.DistanceToReachContinuityEndFactorMax, continuityFactor);
        float factorFrom = Mathf.Lerp(Parameters.FactorContinuityStartMin, Parameters.FactorContinuityStartMax, continuityFactor);
        float factorEnd = Mathf.Lerp(Parameters.FactorContinuityEndMin, Parameters.FactorContinuityEndMax, continuityFactor);

        return (Unit.Lerp(factorFrom, factorEnd, Mathf.Clamp01(a_distanceCumulatedTraveled / distanceEnd)));
    }


    /// <summary>
    /// The empty initial array makes the first RateWaitingSatisfactionCost call build the table.
    /// </summary>
    [HideInInspector]
    int computedValuesCount = 6;
    [HideInInspector]
    float[] computedValues = new float[] { };
    public float RateWaitingSatisfactionCost(float a_previousTime, float a_delta)
    {
        if(computedValues.Length != computedValuesCount)
        {
            ComputePalierSatisfaction();
        }

        // Only period boundaries crossed are charged, so a delta inside one period costs 0; with
        // 30 second periods, 50 plus 40 seconds covers indices 1 and 2, giving -2.
        int indexStart = Mathf.FloorToInt((float)(a_previousTime / Parameters.WaitingLineTimePeriod));
        int indexEnd = Mathf.FloorToInt((float)((a_previousTime + a_delta) / Parameters.WaitingLineTimePeriod));

        float totalCost = 0.0f;
        for(int i = indexStart; i < indexEnd; ++i)
        {
            if(i < computedValues.Length)
            {
                totalCost += computedValues[i];
            }
            else
            {
                // Periods past the table repeat the last cost.
                totalCost += computedValues[computedValues.Length - 1];
            }
        }

        return (totalCost);
    }

    private void ComputePalierSatisfaction()
    {
        computedValues = new float[computedValuesCount];

        for (int i = 0; i < computedValuesCount; ++i)
        {
            if(i == 0)
            {
                computedValues[i] = 0.0f;
            }
            else if (i == 1)
            {
                computedValues[i] = -1.0f;
            }
            else
            {
                // Adds twice the entry two back, giving 0, -1, -1, -3, -5, -11.
                computedValues[i] = computedValues[i - 1] + (computedValues[i - 2] * 2.0f);
            }
        }
    }
}
