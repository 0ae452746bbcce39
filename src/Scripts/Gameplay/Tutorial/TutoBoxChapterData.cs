/*
 * Defines the data asset for one tutorial chapter: an id, a speaker sprite, a localized name,
 * styled instruction lines with a conclusion, and the entries shown as hint boxes, each with a
 * header, a text and a script. The strings hold localization keys, which are translated through
 * LocalizationUtils when they are read.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tuto Box System
/// Display hint about player actions
/// </summary>

#pragma warning disable 0649

[CreateAssetMenu(fileName = "Tuto - Chapter - {NAME}", menuName = "Snowtopia/Help/Tuto/Chapter")]
public class TutoBoxChapterData : SerializedScriptableObject
{
    [TitleGroup("Id")]
    public Guid Id;

    public Sprite Speaker;

    public class TutoBoxChapterInstructionData
    {
        public bool IsItalic;
        public bool IsBold;

        public string Value = "";

        internal string ValueLocalized => LocalizationUtils.GetTranslation(Value, "");
    }

    internal string NameLocalized => LocalizationUtils.GetTranslation(NameKey, "");

    /// <summary>
    /// Empty defaults mean a new asset has no null name key or instruction array; Conclusion has no
    /// default.
    /// </summary>
    public string NameKey = "";
    public TutoBoxChapterInstructionData[] Instructions = new TutoBoxChapterInstructionData[0];
    public TutoBoxChapterInstructionData Conclusion;

    public List<TutoBoxEntryData> Entries = new List<TutoBoxEntryData>();
}

[Serializable]
public class TutoBoxEntryData
{
    [TitleGroup("Id")]
    public Guid Id;

    [TitleGroup("Content")]
    public string Header;

    [TitleGroup("Content")]
    public string Text;

    [TitleGroup("Script")]
    public ITutoBoxScript Script;

    public virtual string GetHeader() => LocalizationUtils.GetTranslation(Header, "");
    public virtual string GetText() => LocalizationUtils.GetTranslation(Text, "");
}
#pragma warning restore 0649
