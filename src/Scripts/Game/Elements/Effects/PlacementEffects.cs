/// <summary>
/// Pre-render effect that draws the current building placement's feedback, and does nothing while
/// none is set.
/// </summary>
public class PlacementEffect : IEffect
{
    public IBuildingPlacement BuildingPlacement { get; set; }

    public PlacementEffect()
    {
    }

    public void OnPreRender()
    {
        if (BuildingPlacement != null)
            BuildingPlacement.DrawFeedback();
    }
}
