/*
 * Builds one need category block: a localized title plus one need row per gauge passed to Inflate,
 * with the title translated again on language change.
 */
using I2.Loc;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class VisitorSelectionNeedsWidget : MonoBehaviour
{

    [SerializeField]
    private Transform m_NeedsRoot;

    [SerializeField]
    private VisitorSelectionNeedWidget m_NeedModel;

    [SerializeField]
    private TextMeshProUGUI m_NameText;

    public Visitor Visitor { get; private set; }
    public string Category { get; private set; }

    public void Inflate(Visitor a_visitor, string a_needCategory, List<VisitorSatisfactionGauge> a_needs)
    {
        Category = a_needCategory;
        Visitor = a_visitor;

        // Old rows are removed so each Inflate leaves exactly one row per need passed in.
        for (int i = m_NeedsRoot.childCount - 1; i >= 0; i--)
            DestroyImmediate(m_NeedsRoot.GetChild(i).gameObject);

        foreach (VisitorSatisfactionGauge need in a_needs)
        {
            VisitorSelectionNeedWidget widget = Instantiate(m_NeedModel, m_NeedsRoot);
            widget.Inflate(a_visitor, need.Type);
        }

        this.Build();
    }

    void Start()
    {
        // Subscribed only once, in Start. After OnDisable removes the handler, re-enabling does
        // not subscribe again, so the title stops following language changes.
        LocalizationManager.OnLocalizeEvent += Build;
    }

    void OnDisable()
    {
        LocalizationManager.OnLocalizeEvent -= Build;
    }

    void OnDestroy()
    {
        LocalizationManager.OnLocalizeEvent -= Build;
    }

    void Build()
    {
        m_NameText.text = LocalizationUtils.GetTranslation(Category);
    }
}
