/*
 * Tints a background image for one researchable age and keeps its width equal to the age widget it
 * was inflated with. Inflate stores the age and that widget's RectTransform, then each frame
 * Update recolors the image and copies the rect's width into the layout element. Inflate has to
 * run before the first Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResearchesResearchableAgeBackgroundWidget : MonoBehaviour
{
    [Header("General")]
    [SerializeField] private Image m_backgroundImage;
    [SerializeField] private LayoutElement m_LayoutElementComponent;
    [Header("Config")]
    [SerializeField] private Color m_lockedColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    [SerializeField] private Color m_unlockedColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);

    public ResearchableAge Age { get; private set; }

    private RectTransform m_targetTransform;

    public void Inflate(ResearchableAge a_age, ResearchesResearchableAgeWidget a_widget)
    {
        Age = a_age;
        m_targetTransform = a_widget.GetComponent<RectTransform>();
    }

    private void Update()
    {
        UpdateBackground();

        SetWidth(m_targetTransform.rect.width);
    }

    private void UpdateBackground()
    {
        if (m_backgroundImage == null)
        {
            return;
        }

        if (Age == null)
        {
            m_backgroundImage.color = m_lockedColor;
        }
        else
        {
            // An age above the session's current age gets the locked color, and an equal or lower
            // one gets the unlocked color. For example, age 3 while the session is at 2 shows as
            // locked.
            m_backgroundImage.color = Age.Age > Game.GameplaySession.Age ? m_lockedColor : m_unlockedColor;
        }
    }

    private void SetWidth(float a_width)
    {
        // Setting both the minimum and preferred width to the target width holds the layout at
        // exactly that width.
        m_LayoutElementComponent.preferredWidth = m_LayoutElementComponent.minWidth = a_width;
    }
}
