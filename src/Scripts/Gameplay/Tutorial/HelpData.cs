/*
 * Editor-created asset holding the help chapters listed by ScreenHelpController, a tutorial
 * chapter delay and the tutorial chapters.
 */
using UnityEngine;

// Manage data content

#pragma warning disable 0649

[CreateAssetMenu(fileName = "Tuto - Data", menuName = "Snowtopia/Tuto/Data")]
public class HelpData : Sirenix.OdinInspector.SerializedScriptableObject
{
    public HelpChapterData[] HelpChapters = new HelpChapterData[0];

    [Sirenix.OdinInspector.SuffixLabel("seconds in game unscaled")]
    public float TutoChapterDelay = 3.0f;
    public TutoBoxChapterData[] TutoChapters = new TutoBoxChapterData[0];
}

#pragma warning restore 0649
