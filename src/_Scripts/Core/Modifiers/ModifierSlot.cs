/*
 * Asset that identifies one modifiable quantity; bindings and modifiers match only when they use
 * the same slot object. The localized name is looked up on every access.
 */
using DORBEDEX.Unity;
using Sirenix.OdinInspector;
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "Snowtopia/Modifiers/Slot")]
public class ModifierSlot : SerializedScriptableObject
{
    [UniqueId]
    public Guid Guid;

    public string NameKey;
    public string NameLocalized { get { return LocalizationUtils.GetTranslation(NameKey); } }

    [Tooltip("Check this if a positive value has a negative impact and a negative value has a positive impact)")]
    public bool IsInverted;
    public string UnitKey = "";
}
