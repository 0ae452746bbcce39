/*
 * Init wires only the buttons assigned in the inspector. Load and settings open their screen
 * through the UI service and are disabled when that screen is missing; play goes to the menu
 * controller, and quit closes the application. Each Show refreshes the news texts from the last
 * entry of the news list and blanks them when the list is empty.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// The main menu: play, load, settings and quit buttons, and the news of the day
public class ScreenMainMenu : Screen
{
    [SerializeField]
    private MainMenuController m_Controller;
    [SerializeField]
    private Button m_PlayButton;
    [SerializeField]
    private Button m_LoadButton;
    [SerializeField]
    private Button m_SettingsButton;
    [SerializeField]
    private Button m_QuitButton;

    [Header("Screens")]
    [SerializeField]
    private Screen m_LoadScreen;
    [SerializeField]
    private Screen m_SettingsScreen;

    [Header("News")]
    [SerializeField]
    private List<NewsData> m_News = new List<NewsData>();
    [SerializeField]
    private TextMeshProUGUI m_NewsCategory;
    [SerializeField]
    private TextMeshProUGUI m_NewsTitle;
    [SerializeField]
    private TextMeshProUGUI m_NewsContent;

    protected override void Init()
    {
        base.Init();

        if (m_PlayButton != null)
        {
            m_PlayButton.onClick.AddListener(OnPlay);
        }
        if (m_LoadButton != null)
        {
            m_LoadButton.onClick.AddListener(() => Interface.UIService.Show(m_LoadScreen));
            // The button stays visible but cannot be clicked when no load screen is set.
            m_LoadButton.interactable = m_LoadScreen != null;
        }
        if (m_SettingsButton != null)
        {
            m_SettingsButton.onClick.AddListener(() => Interface.UIService.Show(m_SettingsScreen));
            m_SettingsButton.interactable = m_SettingsScreen != null;
        }
        if (m_QuitButton != null)
        {
            m_QuitButton.onClick.AddListener(Application.Quit);
        }
    }

    public override void Show()
    {
        base.Show();
        // News is refilled on every show, so the panel shows the list's current last entry.
        ShowNews();
    }

    private void OnPlay()
    {
        // Play does nothing without a controller.
        if (m_Controller != null)
        {
            m_Controller.StartGame();
        }
    }

    // The latest news goes on the menu
    private void ShowNews()
    {
        // The last entry of the list is shown; with three news, that is index 2. An empty list
        // gives null, and every text is then cleared.
        NewsData _news = m_News.Count > 0 ? m_News[m_News.Count - 1] : null;
        if (m_NewsCategory != null)
        {
            m_NewsCategory.text = _news != null ? _news.Category : "";
        }
        if (m_NewsTitle != null)
        {
            m_NewsTitle.text = _news != null ? _news.Title : "";
        }
        if (m_NewsContent != null)
        {
            m_NewsContent.text = _news != null ? _news.Content : "";
        }
    }
}
