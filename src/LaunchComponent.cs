/*
 * On Start, switches straight to the scene named by sceneName, which is "MainMenu" unless set
 * otherwise in the inspector.
 */
using DORBEDEX.Unity;
using DORBEDEX.Unity.Framework;
using UnityEngine;

public class LaunchComponent : MonoBehaviour {
    public string sceneName = "MainMenu";

    public void Start() {
        Framework.SceneController.ChangeScene(sceneName);
    }
}
