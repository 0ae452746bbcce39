/*
 * Audio settings tab that connects every WidgetAudioSlider under m_root to OnVolumeChanged, which
 * writes the new volume into Core.GameSettings.Audio. Changes stay pending until Apply calls Save;
 * both Cancel and Hide call Reset. While the screen is enabled it listens to the settings' changed
 * and saved events. On each event it refreshes every slider and enables Apply only while
 * HasUnsavedChanges is true.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScreenSettingsAudioController : Screen
{
	public enum EAudioType
	{
		Music,
		Sfx,
		Master,
		/// <summary>
		/// None is the slider's default value: reading it returns a muted volume of -1, and writing
		/// it changes no channel.
		/// </summary>
		None,
	}
	
	[SerializeField]
	private Button buttonApply;
	[SerializeField]
	private Transform m_root;

	List<WidgetAudioSlider> m_widgets	= new List<WidgetAudioSlider>();
	//---------------------------------------------------------------------
	protected override void Init()
	{
		base.Init();

		// Only sliders on active objects are found, because GetComponentsInChildren without
		// includeInactive skips inactive ones.
		m_widgets = new List<WidgetAudioSlider>( this.m_root.gameObject.GetComponentsInChildren< WidgetAudioSlider >() );
		foreach( WidgetAudioSlider widget in m_widgets )
		{
			widget.Inflate(OnVolumeChanged);
		}
	}
    //---------------------------------------------------------------------
    public void OnVolumeChanged( EAudioType a_type, float a_value )
    {
		// Reads the current entry and changes only its volume, so the mute flag is kept.
		VolumeInfo volumeInfo = GetVolumeInfo(a_type);
		volumeInfo.Volume = a_value;
		SetVolumeInfo( a_type, volumeInfo);
    }
	//---------------------------------------------------------------------
	public static VolumeInfo GetVolumeInfo( EAudioType a_type )
	{
		switch(a_type)
		{
			case EAudioType.Music: 		return Core.GameSettings.Audio.CurrentSettings.Music;
			case EAudioType.Sfx: 		return Core.GameSettings.Audio.CurrentSettings.Sfx;
			case EAudioType.Master: 	return Core.GameSettings.Audio.CurrentSettings.Master;
		}
		// Fallback for None: volume -1 with mute on.
		return new VolumeInfo{ Volume = -1f, IsMuted = true };
	}
	//---------------------------------------------------------------------
	public static void SetVolumeInfo( EAudioType a_type , VolumeInfo a_volumeInfo )
	{
		AudioSettingsData volumes = Core.GameSettings.Audio.CurrentSettings;
		switch(a_type)
		{
			case EAudioType.Music: 		
			{ 
				volumes.Music = a_volumeInfo;  
				// Only the music volume is also pushed straight to the audio service here; sfx and
				// master are only stored in the settings.
				Game.AudioQueriesService.SetUserMusicVolume( a_volumeInfo.Volume );
				break;
			}
			case EAudioType.Sfx: 		
			{ 
				volumes.Sfx = a_volumeInfo; 
				break;
			}
			case EAudioType.Master: 	 
			{ 
				volumes.Master = a_volumeInfo; 
				break;
			}
		}
		Core.GameSettings.Audio.Set(volumes);
	}
	//---------------------------------------------------------------------
	private void UpdateDisplay()
	{
		buttonApply.interactable = Core.GameSettings.Audio.HasUnsavedChanges;

		foreach( WidgetAudioSlider widget in m_widgets )
		{
			widget.UpdateDisplay();
		}
	}

	//---------------------------------------------------
	private void OnEnable()
	{
		Core.GameSettings.Audio.OnSettingsChanged += UpdateDisplay;
		Core.GameSettings.Audio.OnSettingsSaved += UpdateDisplay;
		UpdateDisplay();
	}
	//---------------------------------------------------
	private void OnDisable()
	{
		Core.GameSettings.Audio.OnSettingsChanged -= UpdateDisplay;
		Core.GameSettings.Audio.OnSettingsSaved -= UpdateDisplay;
	}

	//---------------------------------------------------------------------
	public void Cancel()
	{
		Core.GameSettings.Audio.Reset();
	}
	//---------------------------------------------------------------------
	public void RestoreDefault()
	{
		// Defaults go through Set like any slider change; only Apply calls Save.
		AudioSettingsData defaultSettings = new AudioSettingsData().SetDefault();
		Core.GameSettings.Audio.Set(defaultSettings);
	}
	//---------------------------------------------------------------------
	public void Apply()
	{
		Core.GameSettings.Audio.Save();
	}

	//---------------------------------------------------------------------
	public override void Show( )
    {
		base.Show();
    }
	//---------------------------------------------------------------------
	public override void Hide( )
	{
		base.Hide();
		// Leaving the screen discards unsaved audio changes.
		Core.GameSettings.Audio.Reset();
	}
}
