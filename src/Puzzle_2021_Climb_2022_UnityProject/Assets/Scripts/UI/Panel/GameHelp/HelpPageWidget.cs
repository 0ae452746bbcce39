/*
 * Each Inflate rebuilds the page: it clears the contents root, then instantiates the image or the
 * text model for each content item in order. Each copy is activated and given its sprite or its
 * translated text. Content of any other type adds nothing. The page-indicator button passed in is
 * only stored for callers.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One page of a help chapter: its contents (images and localized texts) laid out from the models, and the page
/// indicator button that leads to it
/// </summary>
public class HelpPageWidget : MonoBehaviour
{
    [SerializeField] private Transform m_ContentsRoot;
    [SerializeField] private Image m_ImageModel;
    [SerializeField] private TextMeshProUGUI m_TextModel;

    public Button PuceInstance { get; private set; }

    public void Inflate(HelpPageData a_pageData, Button a_puceInstance)
    {
        PuceInstance = a_puceInstance;

        for (int i = m_ContentsRoot.childCount - 1; i >= 0; i--)
        {
            // Walking backwards with DestroyImmediate keeps the remaining child indices valid and
            // empties the root before the new items are added.
            DestroyImmediate(m_ContentsRoot.GetChild(i).gameObject);
        }

        foreach (AHelpPageContent content in a_pageData.Content)
        {
            switch (content)
            {
                case HelpPageContentImage image:
                    Image imageInstance = Instantiate(m_ImageModel, m_ContentsRoot);
                    imageInstance.gameObject.SetActive(true);
                    imageInstance.sprite = image.Image;
                    break;
                case HelpPageContentText text:
                    TextMeshProUGUI textInstance = Instantiate(m_TextModel, m_ContentsRoot);
                    textInstance.gameObject.SetActive(true);
                    textInstance.text = LocalizationUtils.GetTranslation(text.Text);
                    break;
            }
        }
    }

    public void SetActive(bool a_isActive)
    {
        gameObject.SetActive(a_isActive);
    }
}
