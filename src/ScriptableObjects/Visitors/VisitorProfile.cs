/*
 * Describes a visitor profile asset: identity keys, needs, the condition that gates it, its
 * visuals, animation and sound, its skiing skill and base falling chance, and three unlock tiers.
 * Localized name and description come from suffixing Key, so Key "X" looks up "X_NAME" and
 * "X_DESC".
 */
using DORBEDEX;
using Sirenix.OdinInspector;
using System;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(menuName = "Snowtopia/Gameplay/Visitors/Visitor profile data", fileName = "Visitor profile - {NAME}")]
public class VisitorProfile : SerializedScriptableObject
{
	[TitleGroup("General")]
	public string ID;

	[TitleGroup("General")]
	public string Key;

	[TitleGroup("Needs")]
	public EVisitorNeed Needs;

	[TitleGroup("General")]
	public IProfileCondition Condition;

	[TitleGroup("Appareance")]
	public GameObject Prefab;

	[TitleGroup("Appareance")]
	public Sprite Thumbnail;
	public Sprite ThumbnailLocked;

	[TitleGroup("Animation")]
	public VisitorAnimationResources AnimationResources;

	[TitleGroup("Skill")]
	public SkiingLevel Skill;

	[TitleGroup("Audio")]
	public GameObject SoundPrefab;

	/// <summary>
	/// Percentage from 0 to 100, applied on every slope.
	/// </summary>
	[TitleGroup("Falling")]
	[Range(0.0f,100.0f)]
    [Tooltip("Base falling probability of the profil on every slopes. Unit : Percentage")]
    public float BaseFallingProbability = 0.0f;

	public string NameKey => Key + "_NAME";
	public string NameLocalized => LocalizationUtils.GetTranslation(NameKey);
	public string DescriptionKey => Key + "_DESC";
	public string DescriptionLocalized => LocalizationUtils.GetTranslation(DescriptionKey);

	public enum RatingSatisfaction
	{
		Like,
		Neutral,
		Dislike,
	}

	[TitleGroup("Unlock Tiers")]
	public UnlockTier UnlockTier1 = new UnlockTier();
	[TitleGroup("Unlock Tiers")]
	public UnlockTier UnlockTier2 = new UnlockTier();
	[TitleGroup("Unlock Tiers")]
	public UnlockTier UnlockTier3 = new UnlockTier();

	/// <summary>
	/// Tiers are numbered from 1; any index other than 1, 2 or 3, including 0, returns null.
	/// </summary>
	public UnlockTier GetUnlockedTier(int a_index)
	{
		switch (a_index)
		{
			case 1: return UnlockTier1;
			case 2: return UnlockTier2;
			case 3: return UnlockTier3;
			default: return null;
		}
	}
}
