using UnityEngine;

/// <summary>
/// Class to store data about a single help page content
/// (like image, text and other specific to this color panel)
/// </summary>
public abstract class AHelpPageContent
{
}

/// <summary>
/// Concrete content kinds, held in order by HelpPageData.Content.
/// </summary>
public class HelpPageContentImage : AHelpPageContent
{
    public Sprite Image;
}

public class HelpPageContentText : AHelpPageContent
{
    /// <summary>
    /// Text localization key
    /// </summary>
    public string Text = "";
}
