using Sirenix.OdinInspector;
using UnityEngine;

// A category of falls: light ones heal by themselves, the others wait for the ski patrol for a while.
[CreateAssetMenu(menuName = "Snowtopia/Gameplay/Visitors/Falling type", fileName = "Falling type - {NAME}")]
public class VisitorFallingTypeData : SerializedScriptableObject
{
    public bool IsAutoHealing;
    [Tooltip("Time a fallen visitor waits for a healer before leaving the resort")]
    [SuffixLabel("game time hours", Overlay = false)]
    public float WaitingTime;
}
