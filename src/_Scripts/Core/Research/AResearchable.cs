/*
 * Base asset for anything that can be researched. It holds a Guid generated at creation, a
 * localization key, an availability rule, the unlockables granted on completion, and a cost in
 * points.
 */
using DORBEDEX;
using DORBEDEX.Unity;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class AResearchable : SerializedScriptableObject
{
    [UniqueId]
    [TitleGroup("System")]
    public Guid Guid = Guid.NewGuid();

    public abstract string NameKey { get; }
    internal string NameLocalized { get { return LocalizationUtils.GetTranslation(NameKey); } }
    public abstract bool IsAvaibled { get; }
    [TitleGroup("Data")]
    public List<IUnlockable> Unlockables = new List<IUnlockable>();
    [TitleGroup("Data")]
    [SuffixLabel("research point")]
    public int Cost = 0;
}
