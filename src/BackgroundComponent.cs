/*
 * On Start, tries to load a separate background scene additively. The scene's own default
 * background and lights are switched on only when no scene is named or loading fails, and switched
 * off once the extra scene loads.
 */
using UnityEngine;
using Framework = DORBEDEX.Unity.Framework.Framework;

public class BackgroundComponent : MonoBehaviour {
    public string backgroundScene;

    public GameObject defaultBackground;
    public GameObject defaultLights;

    private void Start() {
        // An empty name short-circuits the condition, so LoadSceneAdditive is never called with
        // it.
        if (backgroundScene == "" || !Framework.SceneController.LoadSceneAdditive(backgroundScene)) {
            if (defaultLights) {
                defaultLights.SetActive(true);
            }
            if (defaultBackground) {
                defaultBackground.SetActive(true);
            } else {
                // Reached when falling back with no default background assigned; the default
                // lights may still have been enabled above.
                Core.Debug["Background"].Log.Write("No background loaded for this scene");
            }
        } else {
            if (defaultBackground) {
                defaultBackground.SetActive(false);
            }
            if (defaultLights) {
                defaultLights.SetActive(false);
            }
        }
    }
}
