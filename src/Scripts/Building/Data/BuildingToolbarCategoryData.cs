using UnityEngine;

/// <summary>
/// Category of the building toolbar: the elements of one category are grouped, categories are sorted by order
/// </summary>
[CreateAssetMenu(menuName = "Snowtopia/Buildings/Toolbar Category")]
public class BuildingToolbarCategoryData : ScriptableObject
{
    public string Key = "";
    public int Order;
}
