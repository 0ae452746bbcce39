/*
 * Binds the audio settings screen to the shared audio settings holder. Setup waits until the game
 * settings are initialized. It then loads the holder's current settings into m_localSettings,
 * refreshes the widgets and listens for later changes. Each setter edits m_localSettings and
 * passes it back through Set, while UpdateView reads only from the holder, so the widgets show
 * what the holder holds. Save commits the edits, Cancel resets the holder and reloads the local
 * settings, and closing with unsaved changes cancels them.
 */
using DORBEDEX.Unity;
using Snowtopia;
using UI.Unity;
using UnityEngine;
using UnityEngine.UI;

public class AudioSettingsComponent : DisplayableComponent
{
    private AudioSettingsData m_localSettings;

    [SerializeField]
    private Slider masterVolume;
    [SerializeField]
    private Slider musicVolume;
    [SerializeField]
    private Slider effectsVolume;

    [SerializeField]
    private Toggle muteMaster;
    [SerializeField]
    private Toggle muteMusic;
    [SerializeField]
    private Toggle muteEffects;

    [SerializeField]
    private Toggle audioShoudlPlayWhileInBackground;

    [SerializeField]
    private GameObject m_dataToSaveVisual;

    /// <summary>
    /// Each access goes through Core.GameSettings, so this always names whatever holder Core
    /// currently exposes.
    /// </summary>
    private ISettingsHolder<AudioSettingsData> m_settingsHolder => Core.GameSettings.Audio;

    private void Start()
    {
        if (Core.GameSettings.IsInitialized)
            Init();
        else
            Core.GameSettings.OnInitialized += Init;
    }

    private void Init()
    {
        // Unsubscribing first means Init runs only once when the event triggered it. When Init is
        // called directly from Start, this removal has nothing to remove.
        Core.GameSettings.OnInitialized -= Init;

        // Init component fields
        m_localSettings = m_settingsHolder.CurrentSettings;

        // Init display
        UpdateView();

        // Subscribed only after the first UpdateView so that later holder changes keep the widgets
        // in sync. OnDestroy removes it again.
        m_settingsHolder.OnSettingsChanged += UpdateView;
    }

    private void OnDestroy()
    {
        // Both removals are needed because the object may be destroyed before initialization
        // fired, or after it subscribed to setting changes.
        Core.GameSettings.OnInitialized -= Init;
        m_settingsHolder.OnSettingsChanged -= UpdateView;
    }

    public override void Close()
    {
        base.Close();

        // Unsaved edits are discarded when the screen closes, so changes made here do not outlive
        // it unless saved.
        if(m_settingsHolder.HasUnsavedChanges)
        {
            Cancel();
        }
    }

    public void Save()
    {
        m_settingsHolder.Save();

        m_dataToSaveVisual.SetActive(m_settingsHolder.HasUnsavedChanges);
    }

    public void Cancel()
    {
        m_settingsHolder.Reset();
        // Reloaded after Reset so that later setters start from the holder's reset settings rather
        // than from the discarded edits.
        m_localSettings = m_settingsHolder.CurrentSettings;
    }

    #region Setters

    public void SetIsMuted(AudioChannels p_channel,bool p_isMuted)
    {
        switch (p_channel)
        {
            case AudioChannels.Music:
                m_localSettings.Music.IsMuted = p_isMuted;
                break;
            case AudioChannels.Effects:
                m_localSettings.Sfx.IsMuted = p_isMuted;
                break;
        }
        // The edited settings go back to the holder on every change, so HasUnsavedChanges follows
        // each edit.
        m_settingsHolder.Set(m_localSettings);
    }

	public void SetVolume(AudioChannels p_channel, float p_volume)
	{
        switch(p_channel)
        {
            case AudioChannels.Music:
                m_localSettings.Music.Volume = p_volume;
                break;
            case AudioChannels.Effects:
                m_localSettings.Sfx.Volume = p_volume;
                break;
        }
        m_settingsHolder.Set(m_localSettings);
	}

    public void PlayAudioWhenInBackground(bool p_value)
    {
        m_localSettings.AudioShouldPlayWhileInBackground = p_value;
        m_settingsHolder.Set(m_localSettings);
    }

    /// <summary>
    /// These wrappers fix the channel for SetVolume and SetIsMuted, so a UI event passing a single
    /// float or bool can call them directly.
    /// </summary>
    public void SetMasterVolume(float p_volume)
	{
        SetVolume(AudioChannels.Master, p_volume);
	}

	public void SetMusicVolume(float p_volume)
	{
        SetVolume(AudioChannels.Music, p_volume);
    }

	public void SetFXVolume(float p_volume)
	{
        SetVolume(AudioChannels.Effects, p_volume);
    }

	public void SetAmbientVolume(float p_volume)
	{
        SetVolume(AudioChannels.Ambient, p_volume);
    }

	public void SetVoiceVolume(float p_volume)
	{
        SetVolume(AudioChannels.Voice, p_volume);
    }

	public void SetUIVolume(float p_volume)
	{
        SetVolume(AudioChannels.UI, p_volume);
    }

	public void SetMasterMuted(bool p_isMuted)
	{
        SetIsMuted(AudioChannels.Master, p_isMuted);
    }

	public void SetMusicMuted(bool p_isMuted)
	{
        SetIsMuted(AudioChannels.Music, p_isMuted);
    }

	public void SetFXMuted(bool p_isMuted)
	{
        SetIsMuted(AudioChannels.Effects, p_isMuted);
    }

	public void SetAmbientMuted(bool p_isMuted)
	{
        SetIsMuted(AudioChannels.Ambient, p_isMuted);
    }

	public void SetVoiceMuted(bool p_isMuted)
	{
        SetIsMuted(AudioChannels.Voice, p_isMuted);
    }

	public void SetUIMuted(bool p_isMuted)
	{
        SetIsMuted(AudioChannels.UI, p_isMuted);
    }

    #endregion

    private void UpdateView()
    {
        UnityUIHelper.SetValue(musicVolume, m_settingsHolder.CurrentSettings.Music.Volume);
        UnityUIHelper.SetValue(effectsVolume, m_settingsHolder.CurrentSettings.Sfx.Volume);
        UnityUIHelper.SetValue(muteMusic, m_settingsHolder.CurrentSettings.Music.IsMuted);
       UnityUIHelper.SetValue(muteEffects, m_settingsHolder.CurrentSettings.Sfx.IsMuted);
        UnityUIHelper.SetValue(audioShoudlPlayWhileInBackground, m_settingsHolder.CurrentSettings.AudioShouldPlayWhileInBackground);

        // The unsaved-changes marker is visible exactly while the holder reports edits that are
        // not yet saved.
        m_dataToSaveVisual.SetActive(m_settingsHolder.HasUnsavedChanges);
    }
}
