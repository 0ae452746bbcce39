/*
 * Stretches a UI element between a source and a destination transform, and shows one of several
 * height-dependent layouts for the resulting size. Inflate stores the two endpoints and starts a
 * coroutine. After three end-of-frame waits, the coroutine runs Reset, which hides every layout,
 * and then Compute. Compute moves and resizes the RectTransform and enables the layout whose range
 * contains the new height. Because of ExecuteInEditMode, Update also runs in the editor, copying
 * the widget's absolute height onto each listed beam every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(RectTransform))]
public class LinkWidget : MonoBehaviour
{
    /// <summary>
    /// Pairs an optional layout Transform with a height Range; SetActive does nothing when no
    /// layout is assigned.
    /// </summary>
    [System.Serializable]
    public class HeightData
    {
        public Transform Layout;
        public Range Dimension;

        public void SetActive(bool a_state)
        {
            if (Layout != null)
            {
                Layout.gameObject.SetActive(a_state);
            }
        }
    }
    /// <summary>
    /// Searched in array order by GetHeightData, so when ranges overlap the earliest entry wins.
    /// </summary>
    [SerializeField]
    private HeightData[] Dimensions = new HeightData[] { };

    /// <summary>
    /// Each frame these rects get this widget's absolute height, and their own width is kept.
    /// </summary>
    [SerializeField]
    private List<RectTransform> m_InvertHeight = new List<RectTransform>();

    /// <summary>
    /// When either endpoint is null, Compute keeps the matching edge of the current rect instead.
    /// </summary>
    [SerializeField] private Transform m_Source;
    [SerializeField] private Transform m_Destination;

    private RectTransform m_RectTransform;

    /// <summary>
    /// Layout currently shown, kept so Compute only toggles GameObjects when the matched entry
    /// changes.
    /// </summary>
    private HeightData m_previousData;

    // Lazy getter
    internal RectTransform RectTransform
    {
        get
        {
            if (m_RectTransform == null)
            {
                m_RectTransform = GetComponent<RectTransform>();
            }
            return m_RectTransform;
        }
    }

    void Update()
    {
        //Continuously inverse height for beams
        foreach (var beam in m_InvertHeight)
        {
            if (beam != null)
            {
                // Abs is needed because Compute can leave a negative height when the destination
                // lies below the source.
                beam.sizeDelta = new Vector2(beam.sizeDelta.x, Mathf.Abs(RectTransform.sizeDelta.y));
            }
        }
    }

    public void Inflate(Transform a_source, Transform a_destination)
    {
        m_Source = a_source;
        m_Destination = a_destination;
        StartCoroutine(Inflate());
    }

    IEnumerator Inflate()
    {
        //We have to wait for destination's position to settle
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        // Reset runs first so the previous layout is hidden and m_previousData cleared before
        // Compute picks a new one.
        Reset();
        Compute();
    }

    //Set color to every Image have or child of this widget
    public void SetColor(Color a_color)
    {
        foreach (var image in GetComponentsInChildren<Image>(true))
        {
            image.color = a_color;
        }
    }

    //Used to clear old height before updating links
    void Reset()
    {
        // Hides every configured layout, including any left enabled in the scene, not only the
        // last one shown.
        for (int i = 0; i < Dimensions.Length; ++i)
        {
            Dimensions[i].SetActive(false);
        }
        m_previousData = null;
    }

    void Compute()
    {
        //Compute width and height using level's pivot
        Vector2 widthExtent = new Vector2(transform.position.x - RectTransform.sizeDelta.x * RectTransform.pivot.x, transform.position.x + RectTransform.sizeDelta.x * (1 - RectTransform.pivot.x));
        Vector2 heightExtent = new Vector2(transform.position.y - RectTransform.sizeDelta.y * RectTransform.pivot.y, transform.position.y + RectTransform.sizeDelta.y * (1 - RectTransform.pivot.y));

        //Update width and height depending of source and destination positions
        if (m_Source != null)
        {
            // The source overrides the min edges and the destination the max edges.
            widthExtent.x = m_Source.position.x;
            heightExtent.x = m_Source.position.y;
        }

        if (m_Destination != null)
        {
            widthExtent.y = m_Destination.position.x;
            heightExtent.y = m_Destination.position.y;
        }

        // Signed size: negative along an axis where the destination is left of or below the
        // source.
        Vector2 dimension = new Vector2(widthExtent.y - widthExtent.x, heightExtent.y - heightExtent.x);

        // Example: source (0,0), destination (100,40), pivot (0.5,0.5) gives dimension (100,40)
        // and position (50, 40 - 20 = 20), the midpoint.
        var pos = new Vector2(widthExtent.x + dimension.x * RectTransform.pivot.x, heightExtent.y - dimension.y * RectTransform.pivot.y);

        //Set position
        var transformPosition = transform.position;

        transformPosition.x = pos.x;
        transformPosition.y = pos.y;

        transform.position = transformPosition;

        //Set size
        var sizeDelta = RectTransform.sizeDelta;

        sizeDelta.x = dimension.x;

        sizeDelta.y = dimension.y;

        RectTransform.sizeDelta = sizeDelta;

        //Set Height
        var heightData = GetHeightData(RectTransform.sizeDelta.y);
        // A null match hides the previous layout and leaves none active.
        if (m_previousData != heightData)
        {
            if (m_previousData != null)
            {
                m_previousData.SetActive(false);
            }

            m_previousData = heightData;

            if (m_previousData != null)
            {
                m_previousData.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Returns the first entry whose range contains the height, or null when none does.
    /// </summary>
    private HeightData GetHeightData(float a_height)
    {
        foreach (var data in Dimensions)
        {
            if (data.Dimension.IsContain(a_height))
            {
                return data;
            }
        }
        return null;
    }
}
