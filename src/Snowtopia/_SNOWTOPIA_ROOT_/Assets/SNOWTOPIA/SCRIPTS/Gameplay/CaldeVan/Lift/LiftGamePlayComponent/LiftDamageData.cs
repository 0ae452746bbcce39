/*
 * Asset describing one kind of lift damage: its type, whether it closes the lift, its display
 * texts and its repair time. Slowness is a percentage; LiftGameplayData.EfficiencyRatio multiplies
 * by (100 - Slowness) / 100, so 20 leaves 80% of the speed.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "Snowtopia/Gameplay/Lift/Damage", fileName = "Lift - Damage - {Name}")]
public class LiftDamageData : SerializedScriptableObject
{
    public Guid Id;
    [TitleGroup("Gameplay")]
    public ELiftDamageType Type;
    [TitleGroup("Gameplay"), Tooltip("Is the lift closed during the damage")]
    public bool IsLiftClosed;

    [TitleGroup("Gameplay")]
    public string Title = "";
    [TitleGroup("Gameplay")]
    public string Description = "";
    [TitleGroup("Gameplay"), Tooltip("Pourcentage of the speed reducation [0 is no reduction - 100% is fullty stoped]")]
    public float Slowness = 20f;
    [TitleGroup("Gameplay"), Tooltip("Duration of the damage in game time hour")]
    public float ReparationHours = 1f;

    /// <summary>
    /// Looked up again on every read; the result is not cached.
    /// </summary>
    internal string TitleLocalized => LocalizationUtils.GetTranslation(this.Title);

    internal string DescriptionLocalized => LocalizationUtils.GetTranslation(this.Description);
}
