/*
 * Lists the player's manual saves, newest first, as slot widgets under m_SaveSlotsRoot and lets
 * the player pick one to load or delete. BuildSlots runs on every enable. It destroys the previous
 * widgets and inflates one slot per manual save, passing along the autosaves that share its
 * metadata Id. Each slot reports selection back through OnSaveSelected, which stores the chosen
 * handle in CurrentSaveSlot and enables or disables Load and Delete through UpdateState. Deleting
 * asks for confirmation and then rebuilds the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScreenLoadController : Screen
{
	[Header("General")]
	[SerializeField]
	private Button m_DeleteButton;
	[SerializeField]
	private Button m_LoadButton;
	
	[Header("Saveslot")]
	[SerializeField]
	private Transform m_SaveSlotsRoot;
	[SerializeField]
	private SavedGameSlotWidget	m_SaveSlotModel;
	[SerializeField]
	private ConfirmationPopInController m_DeleteConfirmationWidgetController;

	/// <summary>
	/// Holds every selectable widget: the slot itself plus whatever its Inflate returns for
	/// attached autosaves, so selection highlighting can be updated across all of them.
	/// </summary>
	private List<SavedGameSlotWidget> m_widgets = new List<SavedGameSlotWidget>();
	/// <summary>
	/// Null means nothing is selected, which keeps both Load and Delete disabled.
	/// </summary>
	private SaveFileHandle CurrentSaveSlot = null;

	//-------------------------------------------------------------------------
	public void OnEnable()
	{
		BuildSlots();
	}
	//-------------------------------------------------------------------------
	private void BuildSlots()
	{
		CurrentSaveSlot = null;

		// Walks backwards because DestroyImmediate removes the child at once and shifts the
		// indices of the children after it.
		for( int i = m_SaveSlotsRoot.childCount - 1; i >= 0; i-- )
		{
			GameObject.DestroyImmediate(m_SaveSlotsRoot.GetChild(i).gameObject);
		}

		m_widgets.Clear();

		List<SaveFileHandle> saveFiles = new List<SaveFileHandle>( SaveFileIo.GetAllSaveFiles() );
		saveFiles = saveFiles.OrderByDescending(x => x.MetaData.DateTime).ToList();

		foreach (SaveFileHandle saveFile in saveFiles)
		{
			if( saveFile.MetaData.IsAutoSaved )
				continue;

			// Autosaves sharing this save's metadata Id are handed to its slot, so they appear
			// under it instead of as separate slots.
			List<SaveFileHandle> attachedAutoSaves = saveFiles.FindAll(x => x.MetaData.Id == saveFile.MetaData.Id && x.MetaData.IsAutoSaved);

			SavedGameSlotWidget instance = GameObject.Instantiate( m_SaveSlotModel, m_SaveSlotsRoot );
			m_widgets.AddRange( instance.Inflate(saveFile, attachedAutoSaves, OnSaveSelected) );
			m_widgets.Add(instance);
		}
		UpdateState();
	}

	//-------------------------------------------------------------------------
	private void UpdateState()
	{
		m_DeleteButton.interactable = (CurrentSaveSlot != null);
		m_LoadButton.interactable = (CurrentSaveSlot != null);
	}

	//-------------------------------------------------------------------------
	private void OnSaveSelected(SavedGameSlotWidget a_saveSlotWidget)
	{
		for( int i = 0; i < m_widgets.Count; i++ )
		{
			// Reference comparison, so only the clicked widget ends up highlighted.
			m_widgets[i].SetSelected( (m_widgets[i] == a_saveSlotWidget) );
		}

		CurrentSaveSlot = a_saveSlotWidget.SaveFile;

		UpdateState();
	}

	//-------------------------------------------------------------------------
	public void OnLoadCurrentSave()
	{
		if( CurrentSaveSlot == null )
			return;
		// Ignores repeated clicks while a load is already pending in the save manager.
		if( Core.SaveManager.FlagLoadPending ) return;
		Core.SaveManager.Load(CurrentSaveSlot);
	}
	//-------------------------------------------------------------------------
	public void OnDeleteCurrentSave()
	{
		if( CurrentSaveSlot == null )
			return;
		// On confirm, the popup is closed, the save and its autosaves are deleted, and the list is
		// rebuilt, which also clears the selection back to null.
		Interface.UIService.Show<ConfirmationPopInController>(m_DeleteConfirmationWidgetController).Inflate( () => { 
			Interface.UIService.Back(); 
			SaveFileIo.DeleteSaveAndAutoSaveFromFile(CurrentSaveSlot);
			BuildSlots();
		}, () => {
			Interface.UIService.Back();
		},string.Format(LocalizationUtils.GetTranslation("SAVE_GAME_DELETE_CONFIRMATION_DESC_{0}", "") ?? "", CurrentSaveSlot.MetaData.Name ));
	}

	//-------------------------------------------------------------------------
	private void OnSaveNameChanged(SaveFileHandle a_saveFileHandle, string a_name )
	{
		Debug.Log( "Change name of saved " + a_saveFileHandle.MetaData.DateTime.ToLongTimeString() + " to " + a_name );
	}
}
