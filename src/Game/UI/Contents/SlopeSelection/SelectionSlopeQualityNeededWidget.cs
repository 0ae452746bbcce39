/*
 * Lets the player choose a required slope quality on a slider marked with one tick per quality
 * level. Each level's Range.MaxValue serves as both its tick position and its snap target. Inflate
 * stores the levels, draws the ticks, sets the default value and hooks up the label update.
 * OnSliderDeselect snaps the slider to the nearest level and reports it. OnNext and OnPrevious
 * step to the adjacent level and then go through the same snap.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
#nullable enable

public class SelectionSlopeQualityNeededWidget : MonoBehaviour
{
    [SerializeField] private Slider? m_Slider;
    [SerializeField] private TextMeshProUGUI? m_ValueText;
    [SerializeField] private GameObject? m_TickModel;
    [SerializeField] private Transform? m_TicksRoot;

    public Action<SlopeQualityData>? OnQualityChangeCallback;

    private List<SlopeQualityData> m_qualities = new();

    public void Inflate(List<SlopeQualityData> a_qualities, float a_defaultValue)
    {
        m_qualities = a_qualities;
        for (int i = m_TicksRoot.childCount - 1; i >= 0; i--)
        {
            Destroy(m_TicksRoot!.GetChild(i).gameObject);
        }

        foreach (SlopeQualityData quality in a_qualities)
        {
            RectTransform tick = Instantiate(m_TickModel, m_TicksRoot).GetComponent<RectTransform>();
            // MaxValue is on a 0–100 scale, so dividing by 100 gives the anchor; for example, 60
            // places the tick at 60% of the width.
            tick.anchorMin = new Vector2(quality.Data.Range.MaxValue / 100.0f, tick.anchorMin.y);
            tick.anchorMax = new Vector2(quality.Data.Range.MaxValue / 100.0f, tick.anchorMax.y);
        }

        // The listener is only attached below, so the label is refreshed by hand for the default
        // value.
        m_Slider.value = a_defaultValue;
        OnSliderValueChanged(a_defaultValue);
        m_Slider.onValueChanged.RemoveAllListeners();
        m_Slider.onValueChanged.AddListener(OnSliderValueChanged);
    }

    private void OnSliderValueChanged(float a_value)
    {
        // "{0:0}" rounds to a whole number before the percent unit, so 62.6 shows as 63.
        m_ValueText.text = string.Format("{0:0}" + LocalizationUtils.GetTranslation("COMMON_UNIT_PERCENT"), a_value);
    }

    internal void OnSliderDeselect()
    {
        // The strict < keeps the first of two equally close levels. Example: a value of 55 with
        // maxima 50 and 75 gives distances 5 and 25, so the slider snaps to 50.
        float distance = float.MaxValue;
        SlopeQualityData closest = null;
        foreach (SlopeQualityData quality in m_qualities)
        {
            float q = Mathf.Abs(m_Slider.value - quality.Data.Range.MaxValue);
            if (q < distance)
            {
                closest = quality;
                distance = q;
            }
        }
        m_Slider.value = closest.Data.Range.MaxValue;
        OnSliderValueChanged(m_Slider.value);
        OnQualityChangeCallback?.Invoke(closest);
    }
    
    // To be referenced in the specific inspector object
    public void OnNext()
    {
        SlopeQualityData next = null;
        foreach (SlopeQualityData quality in m_qualities)
        {
            // Picks the smallest maximum strictly above the current value; if there is none,
            // nothing changes.
            if (quality.Data.Range.MaxValue > m_Slider.value)
            {
                if (next == null || quality.Data.Range.MaxValue < next.Data.Range.MaxValue)
                {
                    next = quality;
                }
            }
        }

        if (next != null)
        {
            m_Slider.value = next.Data.Range.MaxValue;
            // Snapping again leaves the value as it is, but it updates the label and fires the
            // callback.
            OnSliderDeselect();
        }
    }
    
    // To be referenced in the specific inspector object
    public void OnPrevious()
    {
        SlopeQualityData previous = null;
        foreach (SlopeQualityData quality in m_qualities)
        {
            // Mirrors OnNext by taking the largest maximum strictly below the current value.
            if (quality.Data.Range.MaxValue < m_Slider.value)
            {
                if (previous == null || quality.Data.Range.MaxValue > previous.Data.Range.MaxValue)
                {
                    previous = quality;
                }
            }
        }

        if (previous != null)
        {
            m_Slider.value = previous.Data.Range.MaxValue;
            OnSliderDeselect();
        }
    }
}
