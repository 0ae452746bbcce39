/*
 * Heading widget for one tech-tree category. Inflate stores the category data and writes its
 * localized name into the title text. Anchor exposes a serialized transform for positioning within
 * the assembly.
 */
using TMPro;
using UnityEngine;
using static TechTreeData;

public class ResearchesTitleWidget : MonoBehaviour
{
    #region Fields

    [SerializeField]
    TextMeshProUGUI m_TitleText;
    [SerializeField]
    Transform m_Anchor;

    #endregion

    #region Properties

    internal Transform Anchor { get { return m_Anchor; } }

    internal ResearchesData Researches { get; private set; }

    #endregion

    #region Functions

    public void Inflate(ResearchesData a_researches)
    {
        Researches = a_researches;
        m_TitleText.text = Researches.CategoryLocalized;
    }

    #endregion
}
