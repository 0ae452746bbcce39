/*
 * Standard research asset whose localization keys are built from Id. IsAvaibled requires the
 * research service to be running and an age no later than the session's. If the age is the
 * session's current one, that age must be complete. The required speciality must be held, if one
 * is set, and at least one condition must be researched.
 */
using DORBEDEX.Unity;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Snowtopia/Research/Researchable", fileName = "Research - {Data}")]
public class Researchable : AResearchable 
{
    public override bool IsAvaibled { get
        {
            if (Game.ResearchService == null)
                return false;

            if (Age > Game.GameplaySession.Age)
                return false;

            if (Age == Game.GameplaySession.Age && !Game.ResearchService.IsAgeComplete)
                return false;

            if (Speciality != ESpecialityType.None && !Game.GameplaySession.Specialities.Contains(Speciality))
                return false;

            if (Conditions.Count > 0)
            {
                // Any single condition is enough: with Conditions A and B and only B researched,
                // the research is available.
                if (Conditions.FindAll(x => Game.ResearchService.IsResearched(x)).Count == 0)
                    return false;
            }

            return true;
        } }

    public override string NameKey { get { return "RESEARCH_NAME_" + Id; } }
    internal string DescriptionKey { get { return "RESEARCH_DESC_" + Id; } }
    internal string DescriptionLocalized { get { return LocalizationUtils.GetTranslation(DescriptionKey); } }

    [TitleGroup("General")]
    public string Id = "";

    public Sprite Icon;
    [TitleGroup("Data")]
    public List<AResearchable> Conditions = new List<AResearchable>();


    [Range(1, 3)]
    public int Age;
    public ESpecialityType Speciality = ESpecialityType.None;
}
