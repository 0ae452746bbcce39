/*
 * Selection panel for a building that is still under construction; it takes its type and thumbnail
 * from the regular building content and its game element from BuildingController. Build fills the
 * priorities widget from the construction priority list, preselects the site's current priority
 * and writes the player's choice back to the ConstructionSiteAspect. Update refreshes the progress
 * gauge every frame. Both properties must be assigned before Build or any of the overrides are
 * used.
 */
using UnityEngine;
using DORBEDEX.Unity;

public class ConstructingSelectionContent : BaseSelectionContent, IBuildingSelectionContent, ISelectionContent
{
    [SerializeField, Header("General")]
    private SelectionLineGaugeWidget m_Progression;
    [SerializeField]
    SelectionContructingPrioritiesWidget m_Priorities;


    public BuildingController BuildingController { get; set; }
    public BuildingSelectionContent BuildingDefaultSelectionContent { get; set; }


    #region ISelectionContent implementation
    public override GameObject GameObject => gameObject;
    /// <summary>
    /// Each use dereferences BuildingController, so this throws if the controller was not assigned.
    /// </summary>
    public override IGameElement GameElement => BuildingController.GameElement;
    public override string Type => BuildingDefaultSelectionContent.Type;
    public override Sprite Thubmnail => BuildingDefaultSelectionContent.Thubmnail;
    #endregion


    #region Unity flow
    public override void Build()
    {
        base.Build();
        m_Priorities.Inflate(Game.Data.BuildingsData.ConstructionPriorities, GameElement.GetAspectOfType<ConstructionSiteAspect>().Priority);
        // The callback receives the priority value chosen in the widget and stores it straight
        // onto the construction site aspect.
        m_Priorities.OnPrioritySelectedCallback = (priority) =>
        {
            GameElement.GetAspectOfType<ConstructionSiteAspect>().Priority = priority;
        };
    }

    public override void OnSelection()
    {
        base.OnSelection();
    }

    private void Update()
    {
        // ProgressRatio is scaled to a percentage for the gauge; a ratio of 0.35 shows as 35.
        m_Progression.SetValue(GameElement.GetAspectOfType<ConstructionSiteAspect>().ProgressRatio * 100.0f);
    }
    #endregion
}
