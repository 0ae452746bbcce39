/*
 * Shows the icon and current number of lifts for one lift type. Inflate picks the icon from the
 * m_LiftsData list configured in the Inspector. Update recounts the resort's lifts of that type
 * every frame.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StatsLiftsTypeCountWidget : UiMonoBehaviour
{
    /// <summary>
    /// One entry pairs a lift type with its icon. If several entries share a type, Find uses the
    /// first one.
    /// </summary>
    [Serializable]
    private class StatsLiftsTypeCountData
    {
        public ELiftType Type;
        public Sprite Icon;
    }

    public ELiftType LiftsType { get { return m_LiftsType; } }

    [SerializeField] private List<StatsLiftsTypeCountData> m_LiftsData = new List<StatsLiftsTypeCountData>();

    [SerializeField] private ELiftType m_LiftsType;
    [SerializeField] private TextMeshProUGUI m_CountText;
    [SerializeField] private Image m_IconImage;

    public void Inflate(ELiftType a_type = ELiftType.None)
    {
        // Passing None leaves the previous type and icon unchanged.
        if(a_type == ELiftType.None)
        {
            return;
        }
        m_LiftsType = a_type;
        StatsLiftsTypeCountData data = m_LiftsData.Find(x => x.Type == a_type);
        if (data != null)
        {
            m_IconImage.sprite = data.Icon;
        }
        else
        {
            // A type with no entry clears the icon.
            m_IconImage.sprite = null;
        }
    }

    private void Update()
    {
        // Example: with three lifts of which two have this template type, the text shows "2".
        SetCount(Game.ResortService.Lifts.FindAll(x => x.Template.Type == LiftsType).Count);
    }

    public void SetCount(int a_count)
    {
        m_CountText.text = String.Format("{0:0}", a_count);
    }
}
