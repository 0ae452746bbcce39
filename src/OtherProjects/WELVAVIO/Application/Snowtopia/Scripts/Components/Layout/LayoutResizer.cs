/*
 * Every frame, in edit mode too, sets each child's width to an equal share of the target's width
 * minus m_Margin, keeping heights. For example, 400 wide, margin 20 and 4 children gives 95 each.
 */
using UnityEngine;

[ExecuteAlways]
public class LayoutResizer : MonoBehaviour
{
    [SerializeField]
    private float m_Margin;

    [SerializeField]
    private RectTransform m_Target;

    private void Update()
    {
        if (m_Target == null) return;

        var width = (m_Target.rect.width - m_Margin) / transform.childCount;
        for (int i = 0; i < transform.childCount; i++)
        {
            var rect = transform.GetChild(i).GetComponent<RectTransform>();
            var size = rect.sizeDelta;
            size.x = width;
            rect.sizeDelta = size;
        }
    }
}
