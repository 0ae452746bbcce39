using System;

/// <summary>
/// Keeps the effective value and the last committed value of T. Set changes the effective value,
/// Save commits it, and Reset reverts to the commit. Change detection uses T.Equals.
/// </summary>
public class SettingsHolder<T> : ISettingsHolder<T> where T : struct
{
    public event Action OnSettingsChanged;
    public event Action OnSettingsSaved;


    private T m_currentSettings = new T();
    /// <summary>
    /// The set of settings that are currently effective.
    /// This may not be the same as the last saved settings, because not all changes are saved to disk.
    /// </summary>
    public T CurrentSettings
    {
        get
        {
            return m_currentSettings;
        }
        private set
        {
            // Setting a value equal to the current one raises no event and leaves
            // HasUnsavedChanges as it was.
            if (!m_currentSettings.Equals(value))
            {
                m_currentSettings = value;
                // Recomputed, so setting back to the saved value clears the flag.
                HasUnsavedChanges = !LastSavedSettings.Equals(CurrentSettings);
                OnSettingsChanged?.Invoke();
            }
        }
    }

    /// <summary>
    /// The last saved set of settings.
    /// </summary>
    private T m_lastSavedSettings;
    /// <summary>
    /// Every assignment raises OnSettingsSaved, which GameSettings uses to write the file.
    /// </summary>
    private T LastSavedSettings { get => m_lastSavedSettings; set { m_lastSavedSettings = value; OnSettingsSaved?.Invoke(); } }

    /// <summary>
    /// Are any of the <see cref="CurrentSettings"/> settings different from the <see cref="LastSavedSettings"/> settings?
    /// </summary>
    public bool HasUnsavedChanges { get; private set; }

    public SettingsHolder() { }

    /// <summary>
    /// Both copies start equal, so a new holder has no unsaved changes.
    /// </summary>
    public SettingsHolder(T p_defaultValues)
    {
        m_lastSavedSettings = p_defaultValues;
        m_currentSettings = p_defaultValues;
    }

    public void Reset()
    {
        if (!LastSavedSettings.Equals(CurrentSettings))
        {
            CurrentSettings = LastSavedSettings;
        }
    }

    public void Set(T p_newSettings)
    {
        CurrentSettings = p_newSettings;
    }

    public void Save()
    {
        if (!LastSavedSettings.Equals(CurrentSettings))
        {
            // Cleared before assignment so OnSettingsSaved handlers already see false.
            HasUnsavedChanges = false;
            LastSavedSettings = CurrentSettings;
        }
    }

}
