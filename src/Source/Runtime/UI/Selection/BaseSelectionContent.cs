/*
 * Base of the selection panel's contents. Each selection runs Build to fill the panel. The destroy
 * and zoom buttons act on the content's game element through its destroyable and targetable
 * aspects.
 */
using UnityEngine;

public abstract class BaseSelectionContent : MonoBehaviour, ISelectionContent
{
    #region ISelectionContent implementation
    public virtual GameObject GameObject => gameObject;
    public virtual IGameElement GameElement => null;
    /// <summary>
    /// The default GameElement is null, so a subclass that does not override it shows an empty
    /// name.
    /// </summary>
    public virtual string Name => GameElement != null ? (string)GameElement.Name : string.Empty;
    public abstract string Type { get; }
    public abstract Sprite Thubmnail { get; }
    #endregion

    #region Flow
    /// <summary>
    /// Fills the widgets of the panel; the content's own data is set before the selection
    /// </summary>
    public virtual void Build()
    {
    }

    public virtual void OnSelection()
    {
        Build();
    }

    public virtual void OnDeselection()
    {
    }
    #endregion

    #region Buttons (referenced in the panel's prefab)
    public void OnDestroyClicked()
    {
        // Requires a game element; an element without a destroyable aspect is left alone.
        GameElement.GetAspectOfType<IDestroyable>()?.Destroy();
    }

    public void OnZoomClicked()
    {
        ITargetable target = GameElement.GetAspectOfType<ITargetable>();
        if (target != null)
        {
            // Locks the camera onto the element's camera target; an element without a targetable
            // aspect ignores the click.
            Interface.InterfaceService.ToTargetLock(target.GetCameraTarget());
        }
    }
    #endregion
}
