using UnityEngine;

/// <summary>
/// A Collider is required for pointer hits; these parameterless methods are not Unity messages and
/// must be called explicitly.
/// </summary>
[RequireComponent(typeof(Collider))]
public class HelpBoxReceiver3D : HelpBoxReceiver
{
    #region Events

    /// <summary>
    /// Trigged when mouse entered
    /// </summary>
    public void OnPointerEnter()
    {
        Show();
    }

    /// <summary>
    /// Trigged when mouse left
    /// </summary>
    public void OnPointerExit()
    {
        Hide();
    }

    #endregion
}
