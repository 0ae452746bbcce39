/*
 * A help box link that returns a directly assigned target widget.
 */
using UnityEngine;

public class HelpBoxLinkReference : MonoBehaviour, IHelpBoxLink
{
    public HelpBoxWidget Target;

    public HelpBoxWidget GetTarget()
    {
        return Target;
    }
}
