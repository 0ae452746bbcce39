using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

/// <summary>
/// Class to represent a help chapter data
/// </summary>
[CreateAssetMenu(fileName = "Help - Chapter - {NAME}", menuName = "Snowtopia/Help/Help/Chapter")]
public class HelpChapterData : SerializedScriptableObject
{
    /// <summary>
    /// Looked up from NameKey on every read, so it follows the current language.
    /// </summary>
    public string NameLocalized => NameKey.GetTranslation();
    
    /// <summary>
    /// Chapter name localization key
    /// </summary>
    public string NameKey = "";
    
    /// <summary>
    /// Chapter pages
    /// </summary>
    [SerializeField]
    public HelpPageData[] Pages = new HelpPageData[0];
}
