/*
 * Displays one research node of the tree. Inflate binds a Researchable and its ResearchItem,
 * subscribes to status changes and calls Build. Build fills three tooltip sections (passive
 * modifiers, building upgrades and unlocked buildings) plus the name texts and icons. Build runs
 * again whenever localization fires, so the texts follow the current language. UpdateStatus
 * enables the layout for the status, sizes the node by speciality state and applies speciality
 * colours. Update writes progress, queue position and a greyscale amount every frame, and
 * OnSelected enqueues the research.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using ModelShark;
using TMPro;
using SpiritLand.BuildingSystem;

public class ResearchesResearchableResearchWidget : SerializedMonoBehaviour
{
    #region Nested Types

    /// <summary>
    /// Pairs the object that SetNameDisplayed toggles with the text that Build fills.
    /// </summary>
    [System.Serializable]
    class ResearchesResearchableResearchNameData
    {
        public GameObject GameObject;
        public TextMeshProUGUI TextComponent;
    }

    /// <summary>
    /// One colour set that SetColor applies to the icon, unlocked-background and locked-background
    /// image lists; ResearchesSpecialityData also uses it.
    /// </summary>
    [System.Serializable]
    public class ResearchesResearchableResearchColorBlockData
    {
        public Color IconColor = Color.white;
        public Color BackgroundUnlockedColor = Color.white;
        public Color BackgroundLockedColor = Color.white;
    }

    #endregion

    #region Fields

    /// <summary>
    /// Searched by speciality in UpdateStatus; a research with no matching entry gets
    /// m_DefaultColor.
    /// </summary>
    [SerializeField]
    ResearchesSpecialityData[] SpecialityData = new ResearchesSpecialityData[] { };

    [Header("General")]
    [SerializeField]
    List<ResearchesResearchableResearchNameData> m_NameText = new List<ResearchesResearchableResearchNameData>();
    [SerializeField]
    List<Image> m_IconImage = new List<Image>();
    [SerializeField]
    Button m_Button;

    [SerializeField]
    Transform m_LayoutLock;
    [SerializeField]
    Transform m_LayoutUnlock;
    [SerializeField]
    Transform m_LayoutStarted;
    [SerializeField]
    Transform m_LayoutFinished;

    [SerializeField]
    TooltipTrigger m_TooltipTrigger;

    [Header("Color")]
    [SerializeField]
    List<Image> m_ColoredIcon = new List<Image>();
    [SerializeField]
    List<Image> m_ColoredBackgroundUnlocked = new List<Image>();
    [SerializeField]
    List<Image> m_ColoredBackgroundLocked = new List<Image>();
    [OdinSerialize]
    ResearchesResearchableResearchColorBlockData m_DefaultColor = new ResearchesResearchableResearchColorBlockData();

    [Header("Speciality")]
    [SerializeField]
    RectTransform m_RectTransform;
    /// <summary>
    /// Used for a speciality node of an age where a different speciality was chosen.
    /// </summary>
    [SerializeField]
    Vector2 m_DisabledSize = new Vector2(50, 50);
    /// <summary>
    /// Used for locked nodes and for speciality nodes whose age has no chosen speciality.
    /// </summary>
    [SerializeField]
    Vector2 m_InactiveSize = new Vector2(60, 60);
    [SerializeField]
    Vector2 m_ActiveSize = new Vector2(75, 75);

    [Header("Started")]
    [SerializeField]
    Slider m_StartedProgressSlider;
    [SerializeField]
    Image m_StartedIconImage;
    [SerializeField]
    Shader m_StartedGreyscaleShader;
    /// <summary>
    /// Greyscale amount at zero progress (x) and at full cost (y); for example, (0.5, 0) at 30 of
    /// 60 points gives 0.25.
    /// </summary>
    [SerializeField]
    Vector2 m_StartedGreyscaleRatio = new Vector2(0.5f, 0f);
    [SerializeField]
    GameObject m_TickQueueGameObject;
    [SerializeField]
    TextMeshProUGUI m_TickQueueText;

    /// <summary>
    /// Created once per widget on the first Update, so each node greys independently of the others.
    /// </summary>
    Material m_StartedGreyscaleMaterial;

    #endregion

    #region Properties

    public Researchable Research { get; private set; }

    public ResearchItem ResearchItem { get; private set; }

    #endregion

    #region Functions

    public void Inflate(Researchable a_research)
    {
        Research = a_research;
        ResearchItem = Game.ResearchService.GetOrCreateResearchItem(a_research);
        ResearchItem.OnStatusChanged += OnStatusChanged;

        Build();
    }

    void Start()
    {
        // Rebuilds the texts on every localization change; OnDestroy removes this handler.
        I2.Loc.LocalizationManager.OnLocalizeEvent += Build;
    }

    private void OnDestroy()
    {
        I2.Loc.LocalizationManager.OnLocalizeEvent -= Build;

        if (ResearchItem != null)
        {
            ResearchItem.OnStatusChanged -= OnStatusChanged;
        }
    }

    private void Build()
    {
        m_TooltipTrigger.SetText("Title", LocalizationUtils.GetTranslation(Research.NameKey));
        m_TooltipTrigger.SetText("Description", LocalizationUtils.GetTranslation(Research.DescriptionKey));

        string passiveContent = BuildPassiveContent();
        // Each tooltip section is switched off when its builder returns an empty string, so empty
        // blocks stay hidden.
        if (!string.IsNullOrEmpty(passiveContent))
        {
            m_TooltipTrigger.SetText("PassiveContent", passiveContent);
            m_TooltipTrigger.TurnSectionOn("Passive");
        }
        else
        {
            m_TooltipTrigger.TurnSectionOff("Passive");
        }

        string activeContent = BuildActiveContent();
        if (!string.IsNullOrEmpty(activeContent))
        {
            m_TooltipTrigger.SetText("ActiveContent", activeContent);
            m_TooltipTrigger.TurnSectionOn("Active");
        }
        else
        {
            m_TooltipTrigger.TurnSectionOff("Active");
        }

        string othersContent = BuildOthersContent();
        if (!string.IsNullOrEmpty(othersContent))
        {
            m_TooltipTrigger.SetText("OthersContent", othersContent);
            m_TooltipTrigger.TurnSectionOn("Others");
        }
        else
        {
            m_TooltipTrigger.TurnSectionOff("Others");
        }

        foreach (ResearchesResearchableResearchNameData nameWidget in m_NameText)
        {
            nameWidget.TextComponent.text = Research.NameLocalized;
        }

        foreach (Image icon in m_IconImage)
        {
            icon.sprite = Research.Icon;
        }

        // Using the cost as the maximum lets ResearchItem.Progress go into the slider without
        // scaling.
        m_StartedProgressSlider.maxValue = ResearchItem.Researchable.Cost;
        UpdateStatus();
    }

    string BuildPassiveContent()
    {
        string content = "";

        // Only modifier unlockables feed this section; upgrades and buildings are handled by the
        // other two builders.
        List<IUnlockable> modifiers = Research.Unlockables.FindAll(x => x is ModifierUnlockable);
        Dictionary<System.Type, List<IUnlockable>> modifiersByType = new Dictionary<System.Type, List<IUnlockable>>();

        //Split modifiers by category
        foreach (IUnlockable modifier in modifiers)
        {
            ModifierUnlockable modifierUnlockable = modifier as ModifierUnlockable;
            // A modifier with several categories is listed under each of them.
            foreach (System.Type category in modifierUnlockable.Modifier.Categories)
            {
                if (!modifiersByType.ContainsKey(category))
                    modifiersByType.Add(category, new List<IUnlockable>());

                modifiersByType[category].Add(modifierUnlockable);
            }
        }

        //Build modifers 
        foreach (System.Type type in modifiersByType.Keys)
        {
            // Each group starts with the translated category name on its own line, followed by one
            // line per modifier.
            string typeContent = LocalizationUtils.GetTranslation(ModifiableCategoryUtils.GetNameKey(type)) + "\n";
            foreach (IUnlockable modifier in modifiersByType[type])
            {
                ModifierUnlockable modifierTyped = modifier as ModifierUnlockable;
                // Inverted slots use the inversed formatter; the format prints up to four
                // decimals, so 0.25 shows as "0.25" and 2 shows as "2".
                if (!modifierTyped.Modifier.Slot.IsInverted)
                    typeContent += ValueFormater.FormatWithColor(modifierTyped.Modifier.Value, "{0:0.####} " + LocalizationUtils.GetTranslation(modifierTyped.Modifier.Slot.UnitKey));
                else
                    typeContent += ValueFormater.FormatWithColorInversed(modifierTyped.Modifier.Value, "{0:0.####} " + LocalizationUtils.GetTranslation(modifierTyped.Modifier.Slot.UnitKey));
                typeContent += " " + (modifier as ModifierUnlockable).Modifier.Slot.NameLocalized;
                typeContent += "\n";
            }
            content += typeContent;
        }

        return content;
    }

    string BuildActiveContent()
    {
        string content = "";

        Dictionary<BuildingUpgradeDefinition, List<Type>> upgradesByCategories = new Dictionary<BuildingUpgradeDefinition, List<Type>>();

        //Init categories by upgrade
        foreach (IUnlockable unlockable in Research.Unlockables)
        {
            if (unlockable is BuildingUpgradeUnlockable)
            {
                BuildingUpgradeUnlockable unlockableTyped = unlockable as BuildingUpgradeUnlockable;
                // Finds every building model that offers this upgrade, so the heading can name
                // their categories.
                List<BuildingDescriptor> buildingsModels = Game.BuildingService.GetAllBuildingModels().FindAll(x => x.Upgrades.Contains(unlockableTyped.Upgrade));

                // Dictionary.Add throws on a duplicate key, so each upgrade may appear only once
                // among the research's unlockables.
                upgradesByCategories.Add(unlockableTyped.Upgrade, new List<Type>());

                foreach (var model in buildingsModels)
                {
                    // Categories are kept distinct, so two buildings of the same category add it
                    // once.
                    if (!upgradesByCategories[unlockableTyped.Upgrade].Contains(model.BuildingScript.ModifiableCategory))
                    {
                        upgradesByCategories[unlockableTyped.Upgrade].Add(model.BuildingScript.ModifiableCategory);
                    }
                }
            }
        }

        //Build content
        foreach (BuildingUpgradeDefinition type in upgradesByCategories.Keys)
        {
            string upgradesContent = "";

            // Category names are joined with " / ", for example "A / B", on the heading line.
            for (int i = 0; i < upgradesByCategories[type].Count; ++i)
            {
                if (i > 0)
                {
                    upgradesContent += " / ";
                }
                upgradesContent += LocalizationUtils.GetTranslation(ModifiableCategoryUtils.GetNameKey(upgradesByCategories[type][i]));
            }

            upgradesContent += "\n";

            // One formatted line per modifier of the upgrade, built the same way as the passive
            // lines.
            foreach (BuildingUpgradeModifier modifier in type.Modifiers)
            {
                if (!modifier.Slot.IsInverted)
                    upgradesContent += ValueFormater.FormatWithColor(modifier.Value, "{0:0.####} " + LocalizationUtils.GetTranslation(modifier.Slot.UnitKey));
                else
                    upgradesContent += ValueFormater.FormatWithColorInversed(modifier.Value, "{0:0.####} " + LocalizationUtils.GetTranslation(modifier.Slot.UnitKey));
                upgradesContent += " " + modifier.Slot.NameLocalized;
                upgradesContent += "\n";
            }
            content += upgradesContent;
        }

        return content;
    }

    string BuildOthersContent()
    {
        string content = "";

        foreach (IUnlockable unlockable in Research.Unlockables)
        {
            if (unlockable is BuildingUnlockable)
            {
                // One line per unlocked building, with its localized name inserted into the
                // translated template.
                content += string.Format(LocalizationUtils.GetTranslation("COMMON_UNLOCK_BUILDING_{0}") + "\n", (unlockable as BuildingUnlockable).Building.NameLocalized);
            }
        }

        return content;
    }

    void OnStatusChanged(ResearchItem.EResearchStatus a_oldStatus, ResearchItem.EResearchStatus a_newStatus)
    {
        UpdateStatus();
    }

    void Update()
    {
        UpdateProgression();
    }

    void UpdateStatus()
    {
        // Only an Unlocked research can be clicked; Started and Finished nodes are not
        // interactive.
        bool state = ResearchItem.Status == ResearchItem.EResearchStatus.Unlocked;
        m_Button.interactable = state;

        foreach (ResearchItem.EResearchStatus status in Enum.GetValues(typeof(ResearchItem.EResearchStatus)))
        {
            // The null-conditional covers statuses that GetLayout maps to null.
            GetLayout(status)?.gameObject.SetActive(false);
        }

        GetLayout(ResearchItem.Status)?.gameObject.SetActive(true);

        // The name shows unless the node is locked; the speciality branch below can hide it again.
        SetNameDisplayed(ResearchItem.Status != ResearchItem.EResearchStatus.Locked);

        if (Research.Speciality == ESpecialityType.None)
        {
            if (ResearchItem.Status == ResearchItem.EResearchStatus.Locked)
            {
                m_RectTransform.sizeDelta = m_InactiveSize;
            }
            else
            {
                m_RectTransform.sizeDelta = m_ActiveSize;
            }
        }
        else
        {
            // GetUnlockSpecialityForAge returns the first speciality of that age, in data order,
            // that the session holds.
            ResearchableSpeciality speciality = GetSpeciality(Research.Speciality);
            ResearchableSpeciality specialityUnlocked = GetUnlockSpecialityForAge(speciality.Age);

            // No speciality has been chosen for this age yet, so the node stays at the inactive
            // size and its name is hidden.
            if (specialityUnlocked == null)
            {
                m_RectTransform.sizeDelta = m_InactiveSize;
                SetNameDisplayed(false);
            }
            else if (speciality == specialityUnlocked)
            {
                if (ResearchItem.Status == ResearchItem.EResearchStatus.Locked)
                {
                    m_RectTransform.sizeDelta = m_InactiveSize;
                }
                else
                {
                    m_RectTransform.sizeDelta = m_ActiveSize;
                }
            }
            else
            {
                // A different speciality of the same age was chosen, so this node shrinks to the
                // disabled size and its name is hidden.
                m_RectTransform.sizeDelta = m_DisabledSize;
                SetNameDisplayed(false);
            }
        }

        // Matches the display asset by its speciality's type; a research with no speciality uses
        // the default colours unless an asset matches None.
        ResearchesSpecialityData specialityData = SpecialityData.FirstOrDefault(x => x.Speciality.Speciality == Research.Speciality);
        if (specialityData == null)
        {
            SetColor(m_DefaultColor);
        }
        else
        {
            SetColor(specialityData.ResearchIconColors);
        }
    }

    void SetColor(ResearchesResearchableResearchColorBlockData a_colorsData)
    {
        foreach (var item in m_ColoredIcon)
            item.color = a_colorsData.IconColor;

        foreach (var item in m_ColoredBackgroundLocked)
            item.color = a_colorsData.BackgroundLockedColor;

        foreach (var item in m_ColoredBackgroundUnlocked)
            item.color = a_colorsData.BackgroundUnlockedColor;
    }

    void SetNameDisplayed(bool a_state)
    {
        foreach (ResearchesResearchableResearchNameData nameWidget in m_NameText)
        {
            nameWidget.GameObject.SetActive(a_state);
        }
    }

    bool HasAlreadyUnlockSpecialityForAge(int a_age)
    {
        return GetUnlockSpecialityForAge(a_age) != null;
    }

    ResearchableSpeciality GetUnlockSpecialityForAge(int a_age)
    {
        // Returns null when the session holds none of the age's specialities.
        foreach (var speciality in GetSpecialitiesForAge(a_age))
        {
            if (Game.GameplaySession.Specialities.Contains(speciality.Speciality))
            {
                return speciality;
            }
        }

        return null;
    }

    List<ResearchableSpeciality> GetSpecialitiesForAge(int a_age)
    {
        return Game.Data.ResearchesData.Specialities.FindAll(x => x.Age == a_age);
    }

    ResearchableSpeciality GetSpeciality(ESpecialityType a_type)
    {
        return Game.Data.ResearchesData.Specialities.Find(x => x.Speciality == a_type);
    }

    Transform GetLayout(ResearchItem.EResearchStatus a_status)
    {
        switch (a_status)
        {
            case ResearchItem.EResearchStatus.Locked: return m_LayoutLock;
            case ResearchItem.EResearchStatus.Unlocked: return m_LayoutUnlock;
            case ResearchItem.EResearchStatus.Started: return m_LayoutStarted;
            case ResearchItem.EResearchStatus.Finished: return m_LayoutFinished;
        }

        // Reached only for a status value outside the four handled cases.
        return null;
    }

    public void OnSelected()
    {
        // Enqueues only when the research is available and the service allows starting research.
        if (Game.ResearchService.IsAvaibled(Research) && Game.ResearchService.CanStartResearch)
        {
            // The sound differs depending on whether this research will be the first in the queue
            // or waits behind a current one.
            if (Game.ResearchService.GetCurrentResearch() == null)
            {
                Game.AudioQueriesService.UiManager.Play(AudioUiManager.IdEvent.Click_ResearchStart);
            }
            else
            {
                Game.AudioQueriesService.UiManager.Play(AudioUiManager.IdEvent.Click_ResearchNext);
            }

            Game.ResearchService.EnqueueResearch(Research);
        }
    }

    void UpdateProgression()
    {
        if (ResearchItem.Status == ResearchItem.EResearchStatus.Started)
        {
            // Index 0 is the research in progress, so the queue badge shows only for positions
            // behind it, and the text shows that position.
            int index = Game.ResearchService.ResearchesQueue.FindIndex(x => x == ResearchItem);
            m_TickQueueGameObject.SetActive(index > 0);
            m_TickQueueText.text = string.Format("{0}", index);
        }

        m_StartedProgressSlider.value = ResearchItem.Progress;

        if (m_StartedGreyscaleMaterial == null)
        {
            m_StartedGreyscaleMaterial = new Material(m_StartedGreyscaleShader);
            m_StartedIconImage.material = m_StartedGreyscaleMaterial;
        }

        // Mathf.Lerp clamps progress over cost to the range 0 to 1, so the amount stays between
        // the two ratio values.
        m_StartedGreyscaleMaterial.SetFloat("_GrayscaleAmount", Mathf.Lerp(m_StartedGreyscaleRatio.x, m_StartedGreyscaleRatio.y, ResearchItem.Progress / ResearchItem.Researchable.Cost));
    }

    #endregion
}
