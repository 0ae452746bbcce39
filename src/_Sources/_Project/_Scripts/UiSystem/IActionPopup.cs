/*
 * Pop-up contracts: IPopup offers Close, Validate and OnClose, and IActionPopup adds title and
 * content text plus an OnValidate event.
 */
using UnityEngine.UI;

public interface IActionPopup : IPopup
{
    void SetTitle(string text);
    void SetContent(string text);
    event System.Action OnValidate;
}

public interface IPopup
{
    event System.Action OnClose;

    void Close();
    void Validate();
}
