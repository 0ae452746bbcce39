/*
 * Holds designer defaults for a ski patrol hut: worker and patrol counts, healing and move speed
 * per game hour, and autonomy in meters. The values are grouped for the inspector and the asset is
 * creatable from the asset menu.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using SpiritLand.BuildingSystem;

[CreateAssetMenu (menuName = "Snowtopia/Gameplay/Ski patrol Hut/Template", fileName = "Ski patrol Hut - Data")]
public class SkipatrolHutTemplateAsset : BuildingTemplateAsset {

    [TitleGroup("Workers")]
    public int WorkerCount =2 ;

    [TitleGroup("Ski patrol")]
    public int SkipatrolCount =1 ;
    [TitleGroup("Ski patrol")]
    [SuffixLabel("healing/hour in game", false)]
    public float BaseHealing =1;
    [TitleGroup("Ski patrol")]
    [SuffixLabel("meter/hour in game", false)]
    public float MoveSpeed =1;
    [TitleGroup("Ski patrol")]
    [SuffixLabel("meter", false)]
    public int Autonomy =600;
}
