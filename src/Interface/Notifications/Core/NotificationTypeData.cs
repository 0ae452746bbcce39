/*
 * Inspector asset for a notification category: a localization key for its name plus the background
 * colours for the notification and its icon. NameLocalized translates NameKey on every read.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu( menuName = "Snowtopia/Notification/Type", fileName = "Notification - Type - {NAME}")]
public class NotificationTypeData : SerializedScriptableObject
{
    private string NameLocalized { 
        get 
        {
            return LocalizationUtils.GetTranslation(NameKey, "");
        } 
    }

    public string NameKey = "";
    public Color BackgroundColor = new Color(1f, 1f, 1f, 1f);
    public Color IconBackgroundColor = new Color(1f, 1f, 1f, 1f);
}
