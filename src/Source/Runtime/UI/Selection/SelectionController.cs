/*
 * Awake gathers every selection content under the panel, including inactive ones, hides them and
 * registers itself as the interface's selection service. OnDestroy restores a dummy service only
 * if this is still the registered one. Select deselects the previous selection first and then asks
 * the new one which content to show. Update asks again each frame, so a selection can switch
 * content, and keeps the name text current.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// The selection panel of the interface and the game's selection service while it exists: selecting a building,
// lift, slope or visitor marks it selected, fills the panel's header (name, type, thumbnail) and shows the
// selection content it asks for among the panel's contents; deselecting hides them.
public class SelectionController : MonoBehaviour, ISelectionService
{
    [SerializeField] private GameObject m_Panel;
    [SerializeField] private TextMeshProUGUI m_NameText;
    [SerializeField] private TextMeshProUGUI m_TypeText;
    [SerializeField] private Image m_ThumbnailImage;

    private ISelectionContent[] m_contents;
    private ISelectionContent m_content;

    public ISelectable Selection { get; private set; }

    private void Awake()
    {
        m_contents = GetComponentsInChildren<ISelectionContent>(true);
        foreach (ISelectionContent content in m_contents)
        {
            content.GameObject.SetActive(false);
        }
        m_Panel.SetActive(false);
        Interface.SelectionService = this;
    }

    private void OnDestroy()
    {
        if (Interface.SelectionService == this)
        {
            Interface.SelectionService = new DummySelectionService();
        }
    }

    private void Update()
    {
        // The selected object may ask for another content (a construction site once built)
        if (Selection != null && Selection.GetContent(this) != m_content)
        {
            // Hiding also closes the panel; ShowContent reopens it only for a non-null content, so
            // a selection that asks for no content leaves the panel closed.
            HideContent();
            ShowContent();
        }
        if (m_content != null)
        {
            m_NameText.text = m_content.Name;
        }
    }

    public void Select(ISelectable selectable)
    {
        // Selecting the current selection again does nothing, so its Select is not called twice.
        if (selectable == Selection)
        {
            return;
        }
        // The previous selection is hidden and told it was deselected before the new one is told
        // it is selected.
        Deselect();

        Selection = selectable;
        Selection.Select();
        ShowContent();
    }

    private void ShowContent()
    {
        // A selectable that returns no content stays selected, but the panel stays hidden.
        m_content = Selection.GetContent(this);
        if (m_content == null)
        {
            return;
        }
        m_Panel.SetActive(true);
        m_content.GameObject.SetActive(true);
        m_NameText.text = m_content.Name;
        // The type is a localization key translated here; the name is shown as given.
        m_TypeText.text = LocalizationUtils.GetTranslation(m_content.Type);
        m_ThumbnailImage.sprite = m_content.Thubmnail;
        m_content.OnSelection();
    }

    private void HideContent()
    {
        if (m_content != null)
        {
            m_content.OnDeselection();
            m_content.GameObject.SetActive(false);
            m_content = null;
        }
        m_Panel.SetActive(false);
    }

    public void Deselect()
    {
        if (Selection == null)
        {
            return;
        }
        // Selection is cleared before the callbacks run, so code they call sees nothing selected.
        ISelectable previous = Selection;
        Selection = null;
        HideContent();
        previous.Deselect();
    }

    public T GetSelectionContent<T>() where T : ISelectionContent
    {
        return (T)GetSelectionContent(typeof(T));
    }

    /// <summary>
    /// An exact type match wins over the first content that is only an instance of the type. Asking
    /// for a base content type returns a content of exactly that type if present, else the first
    /// derived one in hierarchy order; null when none match.
    /// </summary>
    public ISelectionContent GetSelectionContent(Type t)
    {
        ISelectionContent assignable = null;
        foreach (ISelectionContent content in m_contents)
        {
            if (content.GetType() == t)
            {
                return content;
            }
            if (assignable == null && t.IsInstanceOfType(content))
            {
                assignable = content;
            }
        }
        return assignable;
    }
}
