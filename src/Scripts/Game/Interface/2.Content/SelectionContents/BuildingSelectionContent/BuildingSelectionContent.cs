using DORBEDEX.Unity;
using UnityEngine;

public abstract class BuildingSelectionContent : BaseSelectionContent, IBuildingSelectionContent
{
    public BuildingController BuildingController { get; set; }

    #region ISelectionContent implementation
    public override IGameElement GameElement => BuildingController.GameElement;
    public override string Type => BuildingController.Descriptor.NameLocalized;
    public override Sprite Thubmnail => BuildingController.Descriptor.Thumbnail;
    #endregion
}
