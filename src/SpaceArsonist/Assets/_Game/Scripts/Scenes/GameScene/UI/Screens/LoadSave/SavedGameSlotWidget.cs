using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// One line of the save and load screens: a saved game (name, date, visitors) that the player selects, with a
// sub-line per autosave of that game. Without a save file it is the "new save" line and keeps its own texts.
public class SavedGameSlotWidget : MonoBehaviour
{
    [SerializeField] private Button m_Button;
    [SerializeField] private GameObject m_SelectedState;
    [SerializeField] private TextMeshProUGUI m_NameText;
    [SerializeField] private TextMeshProUGUI m_DateText;
    [SerializeField] private TextMeshProUGUI m_VisitorsText;

    [Header("Autosaves")]
    [SerializeField] private Transform m_AutoSavesRoot;
    [SerializeField] private SavedGameSlotWidget m_AutoSaveModel;

    public SaveFileHandle SaveFile { get; private set; }

    public IEnumerable<SavedGameSlotWidget> Inflate(SaveFileHandle a_saveFile, List<SaveFileHandle> a_autoSaves, Action<SavedGameSlotWidget> a_onSelected)
    {
        SaveFile = a_saveFile;

        m_Button.onClick.RemoveAllListeners();
        m_Button.onClick.AddListener(() => a_onSelected?.Invoke(this));

        if (SaveFile != null)
        {
            m_NameText.text = SaveFile.MetaData.Name;
            m_DateText.text = SaveFile.MetaData.DateTime.ToString("g");
            m_VisitorsText.text = string.Format("{0} " + LocalizationUtils.GetTranslation("COMMON_UNIT_SKIER"), SaveFile.MetaData.VisitorCount);
        }
        SetSelected(false);

        var autoSaveWidgets = new List<SavedGameSlotWidget>();
        foreach (SaveFileHandle autoSave in a_autoSaves)
        {
            SavedGameSlotWidget widget = Instantiate(m_AutoSaveModel, m_AutoSavesRoot);
            widget.gameObject.SetActive(true);
            widget.Inflate(autoSave, new List<SaveFileHandle>(), a_onSelected);
            autoSaveWidgets.Add(widget);
        }
        return autoSaveWidgets;
    }

    public void SetSelected(bool a_isSelected)
    {
        m_SelectedState.SetActive(a_isSelected);
    }
}
