/*
 * Finds its help box by the string Id through HelpBoxWidget, returning null when none exists.
 */
using UnityEngine;

public class HelpBoxLinkId : MonoBehaviour, IHelpBoxLink
{
    public string Id = "";

    public HelpBoxWidget GetTarget()
    {
        if (HelpBoxWidget.IsExist(Id))
        {
            return HelpBoxWidget.GetHelpBox(Id);
        }

        return null;
    }
}
