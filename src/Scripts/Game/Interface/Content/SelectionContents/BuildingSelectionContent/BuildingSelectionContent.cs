/*
 * Selection panel base for a placed building: the element, type name and thumbnail it shows are
 * read from BuildingController, so that must be set before they are read or Build runs.
 */
using DORBEDEX.Unity;
using UnityEngine;

public abstract class BuildingSelectionContent : BaseSelectionContent, IBuildingSelectionContent
{
    public BuildingController BuildingController { get; set; }

    // The building's upgrades, on the panels that show them
    [SerializeField] private SelectionUpgradesWidget m_UpgradesWidget;

    #region ISelectionContent implementation
    public override IGameElement GameElement => BuildingController.GameElement;
    public override string Type => BuildingController.Descriptor.NameLocalized;
    public override Sprite Thubmnail => BuildingController.Descriptor.Thumbnail;
    #endregion

    public override void Build()
    {
        base.Build();
        // Prefabs without an upgrades widget skip it, and the others inflate it after the base
        // build.
        if (m_UpgradesWidget != null)
        {
            m_UpgradesWidget.Inflate(BuildingController.UpgradeController);
        }
    }
}
