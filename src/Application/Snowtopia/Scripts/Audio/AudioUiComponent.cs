/*
 * Play forwards the configured FmodEvent string to the game's UI audio manager.
 */
using DORBEDEX.Unity;
using UnityEngine;

public class AudioUiComponent : MonoBehaviour
{
    public string FmodEvent;

    public void Play()
    {
        Game.AudioQueriesService.UiManager.Play(FmodEvent);
    }

}
