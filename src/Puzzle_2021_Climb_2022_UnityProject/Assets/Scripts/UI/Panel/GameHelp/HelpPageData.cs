using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class to represent a single page in a help chapter
/// </summary>
public class HelpPageData
{
    #region Attributes

    /// <summary>
    /// Array of all contents in the page
    /// </summary>
    public List<AHelpPageContent> Content = new List<AHelpPageContent>();

    #endregion
}
