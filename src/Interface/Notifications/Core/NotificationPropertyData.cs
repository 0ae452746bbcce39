/*
 * Inspector asset describing a kind of notification: its type, icon, whether it can be closed, and
 * a lifetime in seconds. A lifetime applies when the notification is closable or explicitly timed,
 * and only then does the inspector show LifeTime.
 */
using Sirenix.OdinInspector;
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "Snowtopia/Notification/Property", fileName = "Notification - Property - {NAME}")]
public class NotificationPropertyData : SerializedScriptableObject 
{ 
    public Guid Id;

    public NotificationTypeData Type;
    public Sprite Icon;

    public bool HasCloseOption;
    [HideIf("HasCloseOption")]
    public bool HasLifeTime;
    internal bool IsLifetimeNeeded { get { return HasCloseOption || HasLifeTime; } }

    [ShowIf("IsLifetimeNeeded")]
    [SuffixLabel("seconds")]
    public float LifeTime = 10.0f;
}
