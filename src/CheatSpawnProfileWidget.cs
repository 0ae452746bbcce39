/*
 * One row of the spawn cheat panel. Inflate binds it to a visitor profile controller and a spawn
 * callback supplied by the parent widget, and OnSpawn invokes that callback as many times as the
 * count field asks.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class CheatSpawnProfileWidget : MonoBehaviour
{
    [SerializeField] Text m_VisitorProsileName;
    [SerializeField] Image m_VisitorProsileThumbnail;
    [SerializeField] InputField m_SpawnContInputField;

    private System.Action<DemoVisitorProfileController> m_OnSpawnProfile;
    private DemoVisitorProfileController m_ProfileController;
    public void Inflate(DemoVisitorProfileController a_profileController, System.Action<DemoVisitorProfileController> a_onSpawnProfile)
    {
        m_ProfileController = a_profileController;
        m_OnSpawnProfile = a_onSpawnProfile;

        m_VisitorProsileName.text = m_ProfileController.Profile.NameLocalized;
        // Keeps the shown name in step with language changes; the handler reads the profile's
        // localized name again on each localization event.
        LocalizationManager.OnLocalizeEvent += () =>
        {
            m_VisitorProsileName.text = m_ProfileController.Profile.NameLocalized;
        };
        m_VisitorProsileThumbnail.sprite = m_ProfileController.Profile.Thumbnail;
        m_SpawnContInputField.text = string.Format("{0}", 1);
    }

    public void OnSpawn()
    {
        int spawnCont = 0; ;
        // Text that does not parse leaves spawnCont at 0, so nothing spawns: "3" calls the
        // callback three times, while "-2" or "abc" call it none.
        int.TryParse(m_SpawnContInputField.text, out spawnCont);
        for (int i = 0; i < spawnCont; i++)
        {
            m_OnSpawnProfile?.Invoke(m_ProfileController);
        }

        // The count field goes back to 1 after every press.
        m_SpawnContInputField.text = string.Format("{0}", 1);
    }
}
