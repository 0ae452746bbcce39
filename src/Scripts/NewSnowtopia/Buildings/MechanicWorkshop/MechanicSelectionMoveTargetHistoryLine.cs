/*
 * Shows one history entry of a mechanic agent as a row. The row holds a game time converted to a
 * day and clock time, with minutes snapped down to a quarter hour, plus a bracketed name and a
 * button that runs the supplied action. Two inspector-button methods toggle between a larger,
 * padded style with a background and a smaller, plain style.
 */
using Sirenix.OdinInspector;
using System;
using UnityEngine;
using UnityEngine.UI;

public class MechanicSelectionMoveTargetHistoryLine : MonoBehaviour
{
    [SerializeField] private Text Time;
    [SerializeField] private Text Name;
    [SerializeField] private Image Background;
    [SerializeField] private Button Target;

    public virtual void Inflate(float a_time, string a_name, Action a_onClicTarget)
    {
        GameDate l_date = Game.GameTimeMapping.GetDate(a_time);

        string l_minute = "00";
        // Minutes snap down to the quarter: 47 gives 45, 30 gives 30 and 9 gives 00.
        if (l_date.Minute >= 45)
        {
            l_minute = "45";
        }
        else if (l_date.Minute >= 30)
        {
            l_minute = "30";
        }
        else if (l_date.Minute >= 15)
        {
            l_minute = "15";
        }

        // The day index is shown plus one, so Days 2, Hour 14 and Minute 20 read as the day word
        // followed by 3 - 14:15.
        Time.text = string.Format(LocalizationUtils.GetTranslation("GAMEPLAY_DAY") + " {0} - {1}:{2}", l_date.Days + 1, l_date.Hour, l_minute);
        Name.text = "(" + a_name + ")";

        // Removing old listeners first keeps a reused row from firing earlier actions.
        Target.onClick.RemoveAllListeners();
        Target.onClick.AddListener(() => { a_onClicTarget(); });
    }

    [Button]
    public void SetHighVisibility()
    {
        foreach (Text l_txt in GetComponentsInChildren<Text>())
        {

            // High visibility sets every child text to size 25, shows the background and pads 3
            // units top and bottom.
            l_txt.fontSize = 25;
        }

        HorizontalLayoutGroup l_horizontalLayout = GetComponent<HorizontalLayoutGroup>();
        Background.gameObject.SetActive(true);

        l_horizontalLayout.padding.top = 3;
        l_horizontalLayout.padding.bottom = 3;
    }

    [Button]
    public void SetLowVisibility()
    {
        foreach (Text l_txt in GetComponentsInChildren<Text>())
        {

            // Low visibility undoes the high style: text size 20, background hidden and padding
            // back to 0.
            l_txt.fontSize = 20;
        }

        Background.gameObject.SetActive(false);

        HorizontalLayoutGroup l_horizontalLayout = GetComponent<HorizontalLayoutGroup>();

        l_horizontalLayout.padding.top = 0;
        l_horizontalLayout.padding.bottom = 0;
    }
}
