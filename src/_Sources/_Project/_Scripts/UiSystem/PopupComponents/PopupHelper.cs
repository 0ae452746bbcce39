/*
 * Creates an action pop-up from the prefab at the Resources path "Prefabs/Popups/Action", moves it
 * to the given world position and returns its IActionPopup component, which is null if the prefab
 * has none.
 */
using UnityEngine;

public static class PopupHelper
{
    public static IActionPopup ActionPopup(Vector3 position)
    {
        GameObject popupGO = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Popups/Action"));
        IActionPopup API = popupGO.GetComponent<IActionPopup>();
        popupGO.transform.position = position;
        return API;
    }
}
