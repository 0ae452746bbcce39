/*
 * Inspector-editable asset holding one news item's category, title and body text.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(fileName = "News - Data - {NAME}", menuName = "Snowtopia/News")]
public class NewsData : SerializedScriptableObject
{
    public string Category = "";
    public string Title = "";

    public string Content = "";
}
