/*
 * Arranges its RectTransform children as equal-width columns across Target's width, setting each
 * child's width and x and keeping height and y. It reruns on layout passes, on size changes and
 * every frame. The child list is filled in Start and refilled only when empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class LayoutColumn : UIBehaviour, ILayoutGroup
{
    public Vector2 Margin = Vector2.zero;
    public float Spacing;
    public RectTransform Target;

    private List<RectTransform> rects = new List<RectTransform>();


    public virtual void SetLayoutHorizontal()
    {
        UpdateRectTransform();
    }

    public virtual void SetLayoutVertical()
    {
        UpdateRectTransform();
    }

    protected override void OnRectTransformDimensionsChange()
    {
        UpdateRectTransform();
    }

    protected override void Start()
    {
        InitRects();
    }

    private void Update()
    {
        UpdateRectTransform();
    }

    private void InitRects()
    {
        rects = new List<RectTransform>();

        for (int i = 0; i < transform.childCount; i++)
        {
            var rect = transform.GetChild(i).GetComponent<RectTransform>();
            if (rect != null) rects.Add(rect);
        }
    }

    [Button("Update")]
    private void UpdateRectTransform()
    {
        if (Target == null) return;
        if (rects == null || rects.Count == 0) InitRects();

        // Target 300 wide, 3 children, Spacing 10, Margin (5, 5): width = (300 - 20 - 10) / 3 =
        // 90. With pivot x 0.5, the second child (i = 1) sits at 90 + 45 + 10 + 5 - 2.5 = 147.5.
        var width = (Target.sizeDelta.x - Spacing * (rects.Count - 1) - Margin.x - Margin.y) / rects.Count;
        for (int i = 0; i < rects.Count; i++)
        {
            rects[i].sizeDelta = new Vector2(width, rects[i].sizeDelta.y);
            rects[i].anchoredPosition = new Vector2(width * i + width * rects[i].pivot.x + Spacing * i + Margin.x - Margin.y / 2f,
                                                    rects[i].anchoredPosition.y);
        }
    }
}
