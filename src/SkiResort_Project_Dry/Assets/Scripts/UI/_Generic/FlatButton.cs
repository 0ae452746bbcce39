/*
 * In the editor, OnValidate copies the chosen Icon and BackgroundColor onto the referenced images
 * whenever inspector values change.
 */
using Sirenix.OdinInspector;

using UnityEngine;
using UnityEngine.UI;

public class FlatButton : MonoBehaviour
{
    #region References

    [TitleGroup("References")]
    public RawImage BackgroundImage;
    [TitleGroup("References")]
    public Image IconImage;

    [TitleGroup("Settings")]
    public Color BackgroundColor;
    [TitleGroup("Settings")]
    public Sprite Icon;

    #endregion

    public void OnValidate()
    {
        IconImage.sprite = Icon;
        BackgroundImage.color = BackgroundColor;
    }
}
