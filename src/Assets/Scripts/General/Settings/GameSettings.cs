/*
 * Keeps the four settings groups (general, audio, graphics, controls) in SettingsHolder instances.
 * It loads them from one JSON file under the persistent data path, clamps them, writes them back
 * and pushes them to the localization, audio, screen and input systems. The constructor runs these
 * steps in a fixed order: defaults, disk load, verification, one disk write, apply, then event
 * wiring. Once wiring is done, any holder whose Save changes its saved state rewrites the whole
 * file, and General or Audio changes are reapplied at once.
 */
using System;
using System.IO;
using DORBEDEX.Unity;
using Sirenix.Serialization;
using UnityEngine;

public class GameSettings : IInitializable
{
    public event Action OnInitialized;
    public bool IsInitialized { get; private set; }

    /// <summary>
    /// Each key names one section of the JSON file; LoadFromdisk reads a section only when its key
    /// text occurs in the file.
    /// </summary>
    public const string C_GENERAL_SETTINGS_KEY = "GeneralSettingsData";
    public const string C_AUDIO_SETTINGS_KEY = "AudioSettingsData";
    public const string C_GRAPHIC_SETTINGS_KEY = "GraphicSettingsData";
    public const string C_CONTROLS_SETTINGS_KEY = "ControlsSettingsData";
    static string DirectoryPath { get => Application.persistentDataPath + "/Config/"; }
    static string FileName { get => "user_config.json"; }
    static string Path { get => DirectoryPath + FileName; }

    public SettingsHolder<GeneralSettingsData> General { get; private set; }
    public SettingsHolder<AudioSettingsData> Audio { get; private set; }
    public SettingsHolder<GraphicSettingsData> Graphics { get; private set; }
    public SettingsHolder<ControlsSettingsData> Controls { get; private set; }

    public GameSettings()
    {
        // Defaults fill each holder first, so any section missing from the file keeps a usable
        // value.
        General = new SettingsHolder<GeneralSettingsData>(new GeneralSettingsData().SetDefault());
        Audio = new SettingsHolder<AudioSettingsData>(new AudioSettingsData().SetDefault());
        Graphics = new SettingsHolder<GraphicSettingsData>(new GraphicSettingsData().SetDefault());
        Controls = new SettingsHolder<ControlsSettingsData>(new ControlsSettingsData().SetDefault());

        LoadAllSettingsFromDisk();

        // Clamp values
        General.Set(General.CurrentSettings.Verification());
        // The save handlers are not subscribed yet, so these Save calls only mark the clamped
        // values as saved; the single SaveAllSettingsToDisk below writes the file.
        General.Save();
        Audio.Set(Audio.CurrentSettings.Verification());
        Audio.Save();
        Graphics.Set(Graphics.CurrentSettings.Verification());
        Graphics.Save();
        Controls.Set(Controls.CurrentSettings.Verification());
        Controls.Save();
        SaveAllSettingsToDisk();

        // Apply settings
        ApplyGeneralSettings();
        ApplyAudioSettings();
        ApplyVideoSettings();
        ApplyControlsSettings();

        // Only General and Audio react to live changes; graphics and controls changes take effect
        // when ApplyVideoSettings or ApplyControlsSettings is called.
        General.OnSettingsChanged += delegate
        {
            ApplyGeneralSettings();
        };
        Audio.OnSettingsChanged += delegate
        {
            ApplyAudioSettings();
        };
        // Saving any one group rewrites all four sections, because the file is written whole.
        General.OnSettingsSaved += delegate
        {
            SaveAllSettingsToDisk();
        };
        Audio.OnSettingsSaved += delegate
        {
            SaveAllSettingsToDisk();
        };
        Graphics.OnSettingsSaved += delegate
        {
            SaveAllSettingsToDisk();
        };
        Controls.OnSettingsSaved += delegate
        {
            SaveAllSettingsToDisk();
        };

        IsInitialized = true;
        OnInitialized?.Invoke();
    }


    #region Apply

    public void ApplyGeneralSettings()
    {
        // Returns without effect while no localization service exists, so the language is applied
        // only by a later call.
        if (Core.LocalizationService == null)
        {
            return;
        }
        Core.LocalizationService.CurrentLanguageCode = General.CurrentSettings.CurrentLanguage.Code;
    }

    IAudioService AudioService { get; }
    public void ApplyAudioSettings()
    {
        if (Game.AudioQueriesService == null)
        {
            return;
        }
        // A muted channel is sent as 0 while its stored Volume is kept, so unmuting restores the
        // previous level.
        Game.AudioQueriesService.SetUserMusicVolume(Audio.CurrentSettings.Music.IsMuted ? 0f : Audio.CurrentSettings.Music.Volume);
        Game.AudioQueriesService.SetUserSfxVolume(Audio.CurrentSettings.Sfx.IsMuted ? 0f : Audio.CurrentSettings.Sfx.Volume);
    }

    public void ApplyVideoSettings()
    {
        // Only the FullScreen mode requests full screen; every other mode passes false.
        UnityEngine.Screen.SetResolution(Graphics.CurrentSettings.Resolution.x, Graphics.CurrentSettings.Resolution.y, Graphics.CurrentSettings.ScreenMode == GraphicSettingsData.ScreenModes.FullScreen);
        QualitySettings.SetQualityLevel(Graphics.CurrentSettings.QualityLevel);
        QualitySettings.vSyncCount = Graphics.CurrentSettings.VSync ? 1 : 0;
    }

    public void ApplyControlsSettings()
    {
        if (Core.InputManager == null)
        {
            return;
        }
        for (int i = 0; i < Controls.CurrentSettings.bindings.Length; i++)
        {
            // RegisterBinding also writes each binding back into the Controls settings.
            Core.InputManager.RegisterBinding(Controls.CurrentSettings.bindings[i].inputType, Controls.CurrentSettings.bindings[i].inputSource);
        }
    }
    #endregion

    #region Storage

    public void LoadAllSettingsFromDisk()
    {
        // With no file yet, the constructor's defaults stay in place.
        if (!File.Exists(Path))
        {
            return;
        }
        DeserializationContext _context = new DeserializationContext();
        FileStream _stream = File.Open(Path, FileMode.OpenOrCreate);
        JsonDataReader _dataReader = new JsonDataReader(_stream, _context);

        // Sections are read in the same order SaveAllSettingsToDisk writes them: general,
        // graphics, audio, controls.
        LoadFromdisk(General, C_GENERAL_SETTINGS_KEY, _dataReader);
        LoadFromdisk(Graphics, C_GRAPHIC_SETTINGS_KEY, _dataReader);
        LoadFromdisk(Audio, C_AUDIO_SETTINGS_KEY, _dataReader);
        LoadFromdisk(Controls, C_CONTROLS_SETTINGS_KEY, _dataReader);

        _stream.Close();
    }

    void LoadFromdisk<T>(SettingsHolder<T> p_settingsHolder, string p_storageKey, JsonDataReader p_dataReader) where T : struct
    {
        // The data dump is searched as text for the key; when it is found, the next value is read
        // from the reader and Save marks it as the last saved state.
        if (p_dataReader.GetDataDump().Contains(p_storageKey))
        {
            Serializer<T> _serializer = Serializer.Get<T>();
            p_settingsHolder.Set(_serializer.ReadValue(p_dataReader));
            p_settingsHolder.Save();
        }
    }

    public void SaveAllSettingsToDisk()
    {
        if (!Directory.Exists(DirectoryPath))
        {
            // On first run the Config folder can be missing, and opening a file inside it would
            // fail.
            Directory.CreateDirectory(DirectoryPath);
        }
        SerializationContext _context = new SerializationContext();
        // FileMode.Create truncates an existing file, so every save replaces the whole content.
        FileStream _stream = File.Open(Path, FileMode.Create);
        JsonDataWriter _dataWriter = new JsonDataWriter(_stream, _context);
        _dataWriter.FormatAsReadable = true;
        _dataWriter.EnableTypeOptimization = false;

        Serialize(General, C_GENERAL_SETTINGS_KEY, _dataWriter);
        Serialize(Graphics, C_GRAPHIC_SETTINGS_KEY, _dataWriter);
        Serialize(Audio, C_AUDIO_SETTINGS_KEY, _dataWriter);
        Serialize(Controls, C_CONTROLS_SETTINGS_KEY, _dataWriter);

        // The writer's buffered JSON has to be pushed into the stream before the stream is flushed
        // and closed.
        _dataWriter.FlushToStream();

        _stream.Flush();
        _stream?.Close();
        _stream.Dispose();
    }

    void Serialize<T>(SettingsHolder<T> p_settingsHolder, string p_storageKey, JsonDataWriter p_dataWriter) where T : struct
    {
        Serializer<T> _serializer = Serializer.Get<T>();
        _serializer.WriteValue(p_storageKey, p_settingsHolder.CurrentSettings, p_dataWriter);
    }
    #endregion
}
