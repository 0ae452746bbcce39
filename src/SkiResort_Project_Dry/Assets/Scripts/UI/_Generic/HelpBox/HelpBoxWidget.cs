using System.Collections.Generic;
using UnityEngine;

// A help box of the interface, shown while a receiver linked to it is hovered; boxes with an Id can be found by it
public class HelpBoxWidget : MonoBehaviour
{
    private static Dictionary<string, HelpBoxWidget> s_helpBoxes = new Dictionary<string, HelpBoxWidget>();

    public string Id = "";
    public bool HiddenAtStart = true;

    public static bool IsExist(string a_id)
    {
        return a_id != null && s_helpBoxes.TryGetValue(a_id, out HelpBoxWidget _box) && _box != null;
    }

    public static HelpBoxWidget GetHelpBox(string a_id)
    {
        return s_helpBoxes[a_id];
    }

    private void Awake()
    {
        if (!string.IsNullOrEmpty(Id))
        {
            s_helpBoxes[Id] = this;
        }
        if (HiddenAtStart)
        {
            Hide();
        }
    }

    private void OnDestroy()
    {
        if (!string.IsNullOrEmpty(Id) && s_helpBoxes.TryGetValue(Id, out HelpBoxWidget _box) && _box == this)
        {
            s_helpBoxes.Remove(Id);
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
