/*
 * Lets scene objects end the game by killing its own process at once, or open a URL through Unity.
 */
using System.Diagnostics;
using UnityEngine;

public class ApplicationComponent : MonoBehaviour
{

    public void ApplicationQuit()
    {
        Process.GetCurrentProcess().Kill();
    }

    public void OpenURL(string p_url)
    {
        Application.OpenURL(p_url);
    }
}
