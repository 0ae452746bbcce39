/*
 * Action pop-up that writes its title and content into two Text fields. Closing raises OnClose and
 * destroys the object; validating raises OnValidate and then closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ActionPopupComponent : MonoBehaviour, IActionPopup
{
    public Text TitleText;
    public Text ContentText;

    public event Action OnClose;
    public event Action OnValidate;

    public void SetTitle(string text)
    {
        TitleText.text = text;
    }

    public void SetContent(string text)
    {
        ContentText.text = text;
    }

    public void Close()
    {
        if (OnClose != null)
        {
            OnClose();
        }

        // Unity's Destroy takes effect at the end of the frame, after the OnClose listeners have
        // already run.
        Destroy(gameObject);
    }

    public void Validate()
    {
        if (OnValidate != null)
        {
            OnValidate();
        }

        // Listeners therefore see OnValidate before OnClose, and validating always destroys the
        // pop-up.
        Close();
    }
}
