/*
 * Routes UI pointer enter and exit events to Show and Hide, so the help box appears while the
 * cursor is over this element.
 */
using UnityEngine.EventSystems;

public class HelpBoxReceiver2D : HelpBoxReceiver, IPointerEnterHandler, IPointerExitHandler
{
    #region Input Event Interfaces

    public void OnPointerEnter(PointerEventData eventData)
    {
        Show();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Hide();
    }

    #endregion
}
