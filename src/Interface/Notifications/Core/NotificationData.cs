/*
 * Notification data types. NotificationData pairs a property asset with a delegate that yields its
 * text. NotificationInstanceData tracks one registered notification's id, action, active flag and
 * remaining lifetime. NotificationIconWidget applies an icon sprite and a background colour to two
 * images.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NotificationData
{
    #region Sub Class
    public delegate string GetValue();
    #endregion

    #region Variables
    public NotificationPropertyData Properties;

    public GetValue ValueKey;
    #endregion

}
public class NotificationInstanceData
{
	#region
    public bool IsActive = false;
    public int Id = -1;
    public NotificationData Data;
    public INotificationAction Action;

    public float CurrentLifeTime;
    public float MaxLifeTime;
	#endregion

	/// <summary>
	/// Fraction of the lifetime used, from 0 at start to 1 at expiry. For example, a 10 s maximum
	/// with 2.5 s left gives 0.75; a maximum of zero or less gives 0.
	/// </summary>
	internal float LifeTimeNormalized
	{
		get
		{
			if (MaxLifeTime <= 0.0f)
				return 0.0f;
			
			return 1.0f - (CurrentLifeTime / MaxLifeTime);
		}
	}
}

public class NotificationIconWidget : MonoBehaviour
{
    [SerializeField]
    private Image m_IconImage;

    [SerializeField]
    private Image m_BackgroundImage;


    public void Inflate(Sprite a_icon, Color a_backgroundColor)
    {
        m_IconImage.sprite = a_icon;
        m_BackgroundImage.color = a_backgroundColor;
    }
}
