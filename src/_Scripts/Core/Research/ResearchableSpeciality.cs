/*
 * Research asset that grants a speciality for one age. It is available only while the session is
 * in that age and no speciality of that age has been researched yet, so researching one closes off
 * the others. Its localization keys are built from Id.
 */
using DORBEDEX.Unity;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "Snowtopia/Research/Researchable Speciality", fileName = "Research - Speciality {Name}")]
public class ResearchableSpeciality : AResearchable
{
    public override bool IsAvaibled
    {
        get
        {
            if (Game.ResearchService == null)
                return false;

            if (Game.GameplaySession.Age != Age)
                return false;

            if (Game.ResearchService.IsAgeComplete)
                return false;

            return true;
        }
    }
    public override string NameKey { get { return "RESEARCH_NAME_SPE_" + Id; } }
    internal string DescriptionKey { get { return "RESEARCH_DESC_SPE_" + Id; } }
    internal string DescriptionLocalized { get { return LocalizationUtils.GetTranslation(DescriptionKey); } }

    [TitleGroup("General")]
    public string Id = "";
    public ESpecialityType Speciality;

    [TitleGroup("Age")]
    [Range(1,3)]
    public int Age = 1;
}
