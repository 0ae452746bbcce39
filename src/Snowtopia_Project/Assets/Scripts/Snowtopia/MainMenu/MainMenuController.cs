using UnityEngine;

public class MainMenuController : MonoBehaviour
{
    [SerializeField]
    private ScreenMainMenu m_MainMenu = null;

    public void StartGame()
    {
     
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
