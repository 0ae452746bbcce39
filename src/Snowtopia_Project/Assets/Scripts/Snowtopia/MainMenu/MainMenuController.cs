/*
 * Shows the main menu once the UI service exists. Starting a game picks the first level, tells the
 * loader which scene to load, and loads the loading screen additively.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuController : MonoBehaviour
{
    [SerializeField]
    private ScreenMainMenu m_MainMenu = null;

    public void StartGame()
    {
        Core.CurrentLevel = Core.Levels[0];
        SceneLoaderComponent.SceneToLoad = Core.CurrentLevel.sceneName;
        SceneManager.LoadSceneAsync("LoadingScreen", LoadSceneMode.Additive);
    }

    private void OnEnable()
    {
        if (Interface.UIService != null)
            RegisterMenu();
        else
            UIService.OnUIServiceReady += RegisterMenu;
    }

    private void RegisterMenu()
    {
        UIService.OnUIServiceReady -= RegisterMenu;
        Interface.UIService.Show(m_MainMenu);
    }
}
