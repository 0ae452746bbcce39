/*
 * Rebuilds a bar split into coloured segments, one per composition entry, each as wide as its
 * share of the summed weights. Old segments are destroyed first. New segments are then spawned
 * from the model and laid out left to right in array order.
 */
using System;
using UnityEngine;
#nullable enable

[ExecuteInEditMode]
public class SelectionSlopeCompositionWidget : MonoBehaviour
{
    // Nested types
    [Serializable]
    public class SelectionSlopeCompositionData
    {
        // Public variables
        public float Weight;
        public SlopeRating Rating;
    }

    // Public methods
    public void Inflate(SelectionSlopeCompositionData[] a_composition)
    {
        // Destroy is deferred until the end of the frame, so the old segments are still children
        // during this call.
        for (int i = m_RangesRoot.childCount - 1; i >= 0; i--)
        {
            Destroy(m_RangesRoot!.GetChild(i).gameObject);
        }
        // An empty array leaves the bar blank.
        if (a_composition.Length == 0)
        {
            return;
        }

        float totalWeight = 0;
        foreach (SelectionSlopeCompositionData data in a_composition)
        {
            totalWeight += data.Weight;
        }
        float prevValueNormalized = 0;
        foreach (SelectionSlopeCompositionData data in a_composition)
        {
            SelectionSlopeCompositionRangeWidget widget = Instantiate(m_RangeModel, m_RangesRoot);
            widget.Inflate(data.Rating);
            // Example: weights 3 and 1 give a total of 4, so the ranges are (0, 0.75) and (0.75,
            // 1).
            widget.SetRange(new Vector2(prevValueNormalized / totalWeight, (prevValueNormalized + data.Weight) / totalWeight));
            prevValueNormalized += data.Weight;
        }
    }

    [SerializeField] private SelectionSlopeCompositionRangeWidget? m_RangeModel;
    [SerializeField] private Transform? m_RangesRoot;
}
