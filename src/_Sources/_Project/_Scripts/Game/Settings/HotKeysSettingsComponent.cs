/*
 * A MonoBehaviour whose Start and Update methods have empty bodies.
 */
using UnityEngine;

public class HotKeysSettingsComponent : MonoBehaviour
{
    // Methods
    private void Start()
    {
    }
    private void Update()
    {

    }
}
