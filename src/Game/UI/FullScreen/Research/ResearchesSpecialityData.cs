/*
 * Display asset for one speciality, created from the editor asset menu. It links a
 * ResearchableSpeciality to its sprites, upgrade keys and thumbnails, and to the icon colours that
 * research nodes of that speciality apply.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Researches - Speciality display - {NAME}", menuName = "Snowtopia/Research/Speciality graphic")]
public class ResearchesSpecialityData : SerializedScriptableObject
{
    public ResearchableSpeciality Speciality;
    public Sprite SmallBackgroundImage;
    public Sprite BigBackgroundImage;
    public Sprite MedalIcon;
    public Sprite GradientRibond;
    public Sprite GradientBackgroundSmall;
    public Sprite GradientBackgroundBig;
    public List<string> UpgradesKeys = new List<string>();
    public List<Sprite> UpgradesThumbnails = new List<Sprite>();
    /// <summary>
    /// ResearchesResearchableResearchWidget applies these colours when the speciality type of
    /// Speciality matches the node's own speciality.
    /// </summary>
    public ResearchesResearchableResearchWidget.ResearchesResearchableResearchColorBlockData ResearchIconColors = new ResearchesResearchableResearchWidget.ResearchesResearchableResearchColorBlockData();
}
