/*
 * Research asset that advances the session to its Age. A zero ResearchPointsCondition makes it
 * always available. Otherwise the session must be at least in the previous age, and if it is in
 * that previous age, the age must be complete. ResearchPoints must also strictly exceed
 * ResearchPointsCondition.
 */
using DORBEDEX.Unity;
using Sirenix.OdinInspector;
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "Snowtopia/Research/Researchable Age", fileName = "Research - Age {Count}")]
public class ResearchableAge : AResearchable 
{
    public override bool IsAvaibled { get {
            if (ResearchPointsCondition == 0)
                return true;

            if (Game.ResearchService == null)
                return false;

            if (Game.GameplaySession.Age < Age - 1)
                return false;

            if (Game.GameplaySession.Age == Age -1 && !Game.ResearchService.IsAgeComplete)
                return false;

            // For example, a condition of 500 fails at 500 points and passes at 501.
            return Game.GameplaySession.ResearchPoints > ResearchPointsCondition;
        } }

    public override string NameKey { get { return ""; } }
    [Range(1, 3)]
    public int Age;

    [TitleGroup("Age")]
    [SuffixLabel("research point")]
    public int ResearchPointsCondition = 0;
}
