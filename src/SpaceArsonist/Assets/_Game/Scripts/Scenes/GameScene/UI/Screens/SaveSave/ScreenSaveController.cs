/*
 * Runs the save-game screen. It lists the manual saves newest first as slot widgets, beside a
 * fixed "new save" slot, and lets the player overwrite or delete a chosen save or create a new
 * one. CurrentSaveSlot and IsNewSlot hold the selection: Show and BuildSlots clear them,
 * OnSaveSlotSelected sets them, and UpdateStatus and the delete path read them. Saving goes
 * through the name pop-in, then OnNameEntered, then either the overwrite confirmation or a direct
 * save. Every save or delete that goes through ends with BuildSlots, which rebuilds the list from
 * disk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScreenSaveController : Screen
{
	[Header("General")]
	[SerializeField]
	private Button m_DeleteButton;
	[SerializeField]
	private Button m_SaveButton;
	
	[Header("Saveslots")]
	[SerializeField]
	private Transform m_SaveSlotsRoot;
	[SerializeField]
	private SavedGameSlotWidget	m_SaveSlotModel;
	[SerializeField]
	private SavedGameSlotWidget	m_SaveSlotEmpty;

	[SerializeField]
	private SaveNamePopInController m_NameEditionPopin;
	
	[SerializeField]
	private ConfirmationPopInController deleteConfirmationWidgetController;
	[SerializeField]
	private ConfirmationPopInController eraseConfirmationWidgetController;

	/// <summary>
	/// Holds the instantiated slots and the widgets their Inflate returns, so selection
	/// highlighting can reach all of them; BuildSlots clears it.
	/// </summary>
	private List<SavedGameSlotWidget> m_widgets = new List<SavedGameSlotWidget>();
	private SaveFileHandle CurrentSaveSlot = null;

	/// <summary>
	/// True only when the "new save" slot is chosen; it enables the save button even though no file
	/// is selected.
	/// </summary>
	private bool IsNewSlot = false;

	//-------------------------------------------------------------------------
	public void OnEnable()
	{
		BuildSlots();
	}

	//-------------------------------------------------------------------------
	public override void Show( )
    {
		base.Show();
		CurrentSaveSlot = null;
		IsNewSlot = false;
		UpdateStatus();
    }
	//-------------------------------------------------------------------------
	private void BuildSlots()
	{
		CurrentSaveSlot = null;
		IsNewSlot = false;
		
		// Iterates downward because DestroyImmediate removes each child at once, which lowers
		// childCount and shifts the later indices.
		for( int i = m_SaveSlotsRoot.childCount - 1; i >= 0; i-- )
		{
			GameObject.DestroyImmediate(m_SaveSlotsRoot.GetChild(i).gameObject);
		}

		m_widgets.Clear();

		// Build widget
		List<SaveFileHandle> saveFiles = new List<SaveFileHandle>( SaveFileIo.GetAllSaveFiles() );
		// Orders by metadata DateTime, newest first.
		saveFiles = saveFiles.OrderByDescending(x => x.MetaData.DateTime).ToList();
		foreach( SaveFileHandle saveFile in saveFiles )
		{
			// Autosaves are never shown as slots.
			if( saveFile.MetaData.IsAutoSaved )
				continue;

			SavedGameSlotWidget instance = GameObject.Instantiate( m_SaveSlotModel, m_SaveSlotsRoot );
			m_widgets.AddRange( instance.Inflate(saveFile, new List<SaveFileHandle>() ,OnSaveSlotSelected) );
			m_widgets.Add(instance);
		}
		// "Add New"
		m_SaveSlotEmpty.Inflate(null ,new List<SaveFileHandle>(), OnSaveSlotSelected);

		UpdateStatus();
	}
	//-------------------------------------------------------------------------
	public void OnCreateCurrentSave()
	{
		SaveNamePopInController popin = Interface.UIService.Show< SaveNamePopInController >( m_NameEditionPopin );
		popin.Inflate( ()=>{
			OnNameEntered(popin.Name);
		},() => { 
			Interface.UIService.Back();
		}, CurrentSaveSlot?.MetaData.Name == null ? "" : CurrentSaveSlot?.MetaData.Name );
	}

	//-------------------------------------------------------------------------
	public void OnDeleteCurrentSave()
	{
		if(CurrentSaveSlot == null)
			return;
		Interface.UIService.Show<ConfirmationPopInController>(deleteConfirmationWidgetController).Inflate( () => { 
			SaveFileIo.DeleteSaveAndAutoSaveFromFile(CurrentSaveSlot);
			BuildSlots();
			Interface.UIService.Back(); 
		}, () => {
			Interface.UIService.Back();
		},string.Format(LocalizationUtils.GetTranslation("SAVE_GAME_DELETE_CONFIRMATION_DESC_{0}", "") ?? "", CurrentSaveSlot.MetaData.Name ));
	}

	//-------------------------------------------------------------------------
	private void OnNameEntered( string a_value )
	{
		// Closes the name pop-in before any confirmation pop-in opens.
		Interface.UIService.Back();
		List<SaveFileHandle> saveFiles = new List<SaveFileHandle>( SaveFileIo.GetAllSaveFiles() );
		foreach( SaveFileHandle saveFile in saveFiles )
		{
			if( saveFile.MetaData.IsAutoSaved )
				continue;

			// A case-sensitive match of the entered name against a manual save asks to overwrite
			// that save instead of creating a duplicate.
			if(  string.Compare( saveFile.MetaData.Name, a_value ) == 0 )
			{
				OnEraseFile(saveFile);
				return;
			}
		}

		OnSaveFile( null, a_value );
		BuildSlots();
	}
	//-------------------------------------------------------------------------
	private void OnEraseFile(SaveFileHandle saveFileHandle)
	{
		Interface.UIService.Show<ConfirmationPopInController>(eraseConfirmationWidgetController).Inflate( () => { 
			SaveFileIo.DeleteSaveAndAutoSaveFromFile(saveFileHandle);
			// Deletes first, then writes to the same path under the same name, so the overwritten
			// save keeps its file location.
			OnSaveFile( saveFileHandle, saveFileHandle.MetaData.Name  );
			BuildSlots();
			Interface.UIService.Back(); 
		}, () => {
			Interface.UIService.Back();
		},string.Format(LocalizationUtils.GetTranslation("SAVE_GAME_OVERWRIGHT_CONFIRMATION_DESC_{0}", "") ?? "", saveFileHandle.MetaData.Name ));
	}

	//-------------------------------------------------------------------------
	private void OnSaveFile(  SaveFileHandle a_previousFile , string a_name ) 
	{
		SaveDataBlock saveMetaData = Core.SaveManager.GetMetaData( a_name );
		SaveDataBlock saveData = Core.SaveManager.GetSaveData();

		// A new file's path comes from the fresh metadata's DateTime; when overwriting, the
		// previous file's path replaces it.
		string path =  SaveFileIo.CreateSavePath(saveMetaData.As<MetaData.V1>().DateTime);
		if( a_previousFile != null ) 
		{
			path = a_previousFile.Path;
		}
		Core.SaveManager.Save( path, saveMetaData, saveData );
	}

	//-------------------------------------------------------------------------
	private void OnSaveSlotSelected(SavedGameSlotWidget a_saveSlotWidget)
	{
		// A null widget, or one without a file, both count as choosing the "new save" slot.
		CurrentSaveSlot = ( a_saveSlotWidget == null || a_saveSlotWidget.SaveFile == null ) ? null : a_saveSlotWidget.SaveFile;
		IsNewSlot = (CurrentSaveSlot == null);

		m_SaveSlotEmpty.SetSelected( IsNewSlot );
		for( int i = 0; i < m_widgets.Count; i++ )
		{
			// Compares file handles by reference, so only the widget holding the selected handle
			// is highlighted.
			m_widgets[i].SetSelected( (m_widgets[i].SaveFile == CurrentSaveSlot) );
		}

		UpdateStatus();
	}

	//-------------------------------------------------------------------------
	private void UpdateStatus()
	{
		// Delete needs an existing file; save is enabled for an existing file or the new slot, so
		// both stay disabled until a slot is picked.
		m_DeleteButton.interactable = (CurrentSaveSlot != null);
		m_SaveButton.interactable = ( CurrentSaveSlot != null || IsNewSlot );
	}

	//-------------------------------------------------------------------------
	private void OnSaveNameChanged(SaveFileHandle saveFileHandle, string a_name )
	{
		Debug.Log( "Change name of saved " + saveFileHandle.MetaData.DateTime.ToLongTimeString() + " to " + a_name );
	}
}
