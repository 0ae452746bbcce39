/*
 * Forwards main-menu UI actions to the shared Game.AudioQueriesService through parameterless
 * methods. Starting play stops the menu music and fires a one-shot allowed during a pending load;
 * phase methods set track progress 0 or 1; the rest fire UI one-shots.
 */
using FMODUnity;
using UnityEngine;


/// <summary>
/// Service for audio functions
/// </summary>
public class AudioQueriesServiceComponent : MonoBehaviour
{
    public void MainMenuPlayGame()
    {
        Game.AudioQueriesService.StopMainMenuMusic();
        // Passing true lets this sound play even while a save load is pending.
        Game.AudioQueriesService.PlayOneShot("event:/JGL_PlayGame", Vector3.zero, true);
    }
    public void MainMenuSetMusicPhase0()
    {
        Game.AudioQueriesService.SetTrackMainMenuMusicControllerProgress(0f);
    }
    public void MainMenuSetMusicPhase1()
    {
        Game.AudioQueriesService.SetTrackMainMenuMusicControllerProgress(1f);
    }

    public void MainMenuButtonHover()
    {
        Game.AudioQueriesService.PlayOneShot("event:/GUI_Button_Hover_TypeA");
    }

    public void MainMenuSubButtonHover()
    {
        Game.AudioQueriesService.PlayOneShot("event:/GUI_Button_Hover_TypeB");
    }

    public void PlaySliderSFXFeedback()
    {
        Game.AudioQueriesService.PlayOneShot("event:/GUI_SfxVolumeFeedback");
    }
}
