/*
 * Rebuilds one button per speciality on each Inflate. An unavailable speciality gets a disabled
 * button, and choosing one finishes its research instantly and hides the screen.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Choice of the speciality of the age just reached
/// </summary>
public class SpecialitiesScreen : Screen
{
    [SerializeField]
    private Transform m_SpecialitiesRoot;
    [SerializeField]
    private Button m_SpecialityModel;

    public void Inflate(ResearchableSpeciality[] a_specialities)
    {
        for (int i = m_SpecialitiesRoot.childCount - 1; i >= 0; --i)
        {
            // Destroy is deferred to the end of the frame, so the old buttons still exist while
            // the new ones are added this frame.
            Destroy(m_SpecialitiesRoot.GetChild(i).gameObject);
        }

        foreach (ResearchableSpeciality speciality in a_specialities)
        {
            Button button = Instantiate(m_SpecialityModel, m_SpecialitiesRoot);
            button.GetComponentInChildren<TextMeshProUGUI>().text = speciality.NameLocalized;
            button.interactable = speciality.IsAvaibled;
            button.onClick.AddListener(() => OnSpecialitySelected(speciality));
        }
    }

    private void OnSpecialitySelected(ResearchableSpeciality a_speciality)
    {
        Game.ResearchService.FinishInstantResearch(a_speciality);
        Hide();
    }
}
