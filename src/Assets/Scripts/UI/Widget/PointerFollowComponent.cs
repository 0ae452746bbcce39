/*
 * Keeps its RectTransform under the mouse pointer, setting the position in Awake and again every
 * frame.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class PointerFollowComponent : MonoBehaviour
{
    private RectTransform m_RectTransform;

    private RectTransform RectTransform
    {
        get
        {
            // Lazy initialization
            if (m_RectTransform == null)
            {
                m_RectTransform = GetComponent<RectTransform>();
            }
            return m_RectTransform;
        }

    }

    void Awake()
    {
        ComputePosition();
    }

    void Update()
    {
        ComputePosition();
    }

    void ComputePosition()
    {
        Vector2 pos = RectTransform.anchoredPosition;

        // anchoredPosition is an offset from the anchor, so the anchor's screen point is
        // subtracted; e.g. anchorMin (0.5,0.5) on 1920x1080 with mouse at (960,540) gives (0,0).
        pos.x = Input.mousePosition.x - UnityEngine.Screen.width * RectTransform.anchorMin.x;
        pos.y = Input.mousePosition.y - UnityEngine.Screen.height * RectTransform.anchorMin.y;

        RectTransform.anchoredPosition = pos;
    }
}
