/*
 * The cursor's world position is projected to screen pixels and shifted by a fixed offset. A valid
 * result hides the panel, and a refused one shows the text of its first error.
 */
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// Scene tooltip that follows the construction cursor and tells why a placement is refused
/// </summary>
public class ConstructionTooltip : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Panel;
    [SerializeField]
    private TextMeshProUGUI m_Text;
    /// <summary>
    /// Pixels added to the projected position, by default 40 above the cursor point.
    /// </summary>
    [SerializeField]
    private Vector2 m_ScreenOffset = new Vector2(0f, 40f);

    public void SetPosition(Vector3 a_worldPosition)
    {
        Vector3 screenPosition = Camera.main.WorldToScreenPoint(a_worldPosition);
        transform.position = new Vector3(screenPosition.x + m_ScreenOffset.x, screenPosition.y + m_ScreenOffset.y, 0f);
    }

    public void SetText(string a_text)
    {
        m_Text.text = a_text;
    }

    public void Show()
    {
        m_Panel.SetActive(true);
    }

    public void Hide()
    {
        m_Panel.SetActive(false);
    }

    public void ShowValidationResult(Vector3 a_worldPosition, ValidationResult a_result)
    {
        // The position is updated even when the result hides the panel, so the panel appears in
        // place when next shown.
        SetPosition(a_worldPosition);

        if (a_result.Valid)
        {
            Hide();
            return;
        }

        // Only the first error's text is shown.
        SetText(a_result.Errors.FirstOrDefault().ErrorString);
        Show();
    }
}
