/*
 * Controls a thanks screen shown on Canvas. Show clears the subscribe field and hides both
 * feedback groups. Quit hides the screen, stops the menu music and additively loads the
 * LoadingScreen scene with MainMenu set as the scene to load; Continue only hides the screen.
 * Subscribe shows the empty feedback for blank input; otherwise it appends the text and a
 * semicolon as a line to event_contact.csv in the persistent data path and shows the validation
 * feedback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;

public class ThanksPanelController : Screen
{
    #region Attributes
    [SerializeField] private InputField m_SubscribeInputField;
    [SerializeField] private CanvasGroup m_SubscribeEmptyFeedback = default;
    [SerializeField] private CanvasGroup m_SubscribeValidationFeedback = default;
    #endregion

    #region Properties
    public bool IsVisible => Canvas.gameObject.activeInHierarchy;
    protected override GameObject Target => Canvas.gameObject;
    #endregion

    public Canvas Canvas;

    #region public methods
    public override void Show()
    {
        base.Show();
        // Each subscribe widget is reset only if it is assigned.
        if (m_SubscribeInputField != null)
        {
            m_SubscribeInputField.text = "";
        }
        if (m_SubscribeEmptyFeedback != null)
        {
            m_SubscribeEmptyFeedback.alpha = 0;
        }
        if (m_SubscribeValidationFeedback != null)
        {
            m_SubscribeValidationFeedback.alpha = 0;
        }
    }

    #region Callbacks
    public void OnClickQuit()
    {
        Hide();

        Game.AudioQueriesService.StopMainMenuMusic();

        // Set before LoadSceneAsync starts, so the value is already in place when the loading
        // scene runs.
        SceneLoaderComponent.SceneToLoad = "MainMenu";
        SceneManager.LoadSceneAsync("LoadingScreen", LoadSceneMode.Additive);
    }

    public void OnClickContinue()
    {
        Hide();
    }
    public void OnSubscribe()
    {
        // Both feedbacks are reset first, so only the current result shows.
        m_SubscribeEmptyFeedback.alpha = 0;
        m_SubscribeValidationFeedback.alpha = 0;

        if (string.IsNullOrEmpty(m_SubscribeInputField.text))
        {
            m_SubscribeEmptyFeedback.alpha = 1;
            return;
        }
        RegisterEmailAdress(m_SubscribeInputField.text);

        m_SubscribeValidationFeedback.alpha = 1;
        m_SubscribeInputField.text = "";
    }
    #endregion

    #endregion

    #region private methods
    private string DirectotyPath => Application.persistentDataPath;
    private string FileName => "event_contact.csv";
    private string FullPath => Path.Combine(DirectotyPath, FileName);
    private void RegisterEmailAdress(string a_mail)
    {
        if(!Directory.Exists(DirectotyPath))
        {
            Directory.CreateDirectory(DirectotyPath);
        }

        // Append mode creates the file if it is absent and adds one line per subscription at the
        // end.
        var file = new FileStream(FullPath, FileMode.Append, FileAccess.Write);
        StreamWriter writer = new StreamWriter(file);
        writer.WriteLine(a_mail + ";");
        writer.Flush();
        writer.Close();
    }
    #endregion
}
