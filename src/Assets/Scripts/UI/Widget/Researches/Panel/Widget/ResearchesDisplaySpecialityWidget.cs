/*
 * Shows the speciality slot of one research age. The slot stays locked, with a research-points
 * gauge, until a speciality of that age is researched. It then switches to the unlocked layout
 * with that speciality's text and sprites. Build runs on Inflate, when any research finishes and
 * when localization changes. Update refreshes the gauge only while the slot is locked.
 */
using I2.Loc;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ResearchesDisplaySpecialityWidget : MonoBehaviour
{
    /// <summary>
    /// Graphic data per speciality, matched by reference in Build.
    /// </summary>
    [SerializeField] private ResearchesSpecialityData[] Specialities = new ResearchesSpecialityData[] { };

    [Header("General")]
    [SerializeField] private GameObject m_UnlockedLayout;
    [SerializeField] private GameObject m_LockedLayout;

    [Header("Locked")]
    [SerializeField] private Image m_FilledImage;

    [Header("Unlocked")]
    [SerializeField] private Image m_MedalImage;
    [SerializeField] private Image m_BackgroundImage;
    [SerializeField] private Image m_FilterImage;
    [SerializeField] private Image m_RibondGradientImage;
    [SerializeField] private TextMeshProUGUI m_NameText;
    [SerializeField] private TextMeshProUGUI m_DescriptionText;

    public ResearchableAge ResearchableAge { get; private set; }
    /// <summary>
    /// First researched speciality of the age, or null while locked; Update uses null to keep
    /// filling the gauge.
    /// </summary>
    public ResearchableSpeciality ResearchableSpeciality { get; private set; }

    #region Build
    public void Inflate(ResearchableAge a_researchableAge)
    {
        ResearchableAge = a_researchableAge;

        Build();
    }

    void Start()
    {
        Game.ResearchService.OnResearchFinished += OnResearchFinished;
        LocalizationManager.OnLocalizeEvent += Build;
    }

    void OnDestroy()
    {
        Game.ResearchService.OnResearchFinished -= OnResearchFinished;
        LocalizationManager.OnLocalizeEvent -= Build;
    }

    private void OnResearchFinished(AResearchable a_research)
    {
        Build();
    }

    private void Build()
    {
        var specialities = Game.Data.ResearchesData.Specialities.FindAll(x => x.Age == ResearchableAge.Age);
        // If several specialities of the age are researched, the first in data order is shown.
        ResearchableSpeciality = specialities.Find(x => Game.ResearchService.IsResearched(x));

        if (ResearchableSpeciality == null)
        {
            m_UnlockedLayout.SetActive(false);
            m_LockedLayout.SetActive(true);
        }
        else
        {
            var specialityData = Specialities.FirstOrDefault(x => x.Speciality == ResearchableSpeciality);
            if (specialityData == null)
            {
                // Without graphic data the method returns early, leaving both layouts as they
                // were.
                Debug.LogError("There is no graphic data for speciality " + ResearchableSpeciality.NameKey);
                return;
            }

            m_UnlockedLayout.SetActive(true);
            m_LockedLayout.SetActive(false);

            m_NameText.text = ResearchableSpeciality.NameLocalized;
            m_DescriptionText.text = ResearchableSpeciality.DescriptionLocalized;

            m_BackgroundImage.sprite = specialityData.SmallBackgroundImage;
            m_MedalImage.sprite = specialityData.MedalIcon;
            m_FilterImage.sprite = specialityData.GradientBackgroundSmall;
            m_RibondGradientImage.sprite = specialityData.GradientRibond;
        }
    }

    void Update()
    {
        if (ResearchableAge != null && ResearchableSpeciality == null)
        {
            // Fill is points divided by the age's requirement, clamped to 0–1: 150 of 300 gives
            // 0.5, and 450 of 300 gives 1.
            m_FilledImage.fillAmount = Mathf.Clamp(Game.GameplaySession.ResearchPoints / ResearchableAge.ResearchPointsCondition, 0.0f, 1.0f);
        }
    }
    #endregion
}
