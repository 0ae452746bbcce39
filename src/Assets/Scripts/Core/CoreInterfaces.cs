/*
 * Small shared contracts: initialization signalling, unlock hooks, a settings holder with reset,
 * set and save, save-data conversion, validation rules writing into a result, and modifier values
 * that report changes.
 */
using System;
using System.Collections.Generic;

public interface IInitializable
{
    bool IsInitialized { get; }

    event Action OnInitialized;
}

public interface IUnlockable
{
    void Apply();
}

public interface IProfileUnlockable
{
    void OnUnlock();
}

public interface ISettingsHolder<T>
{
    event Action OnSettingsChanged;

    T CurrentSettings { get; }
    bool HasUnsavedChanges { get; }

    void Reset();
    void Set(T p_newSettings);
    void Save();
}

public interface ISaveConverter<TSource, TResult>
{
    TResult Convert(TSource source);
}

public interface IValidationRule<T>
{
    /// <summary>
    /// Rules add their findings to the result passed in rather than returning one, so several rules
    /// can fill the same result.
    /// </summary>
    void Validate(T target, ValidationResult result);
}

[Serializable]
public struct ValidationResultEntry
{
    public bool Valid;
    public string ErrorString;
    public UnityEngine.Vector3 ErrorPosition;
    /// <summary>
    /// Says whether ErrorPosition holds a real location, since a Vector3 field cannot be null.
    /// </summary>
    public bool HasPosition;
}

public interface IModifierValue
{
    event Action<IModifierValue> OnChange;

    float Value { get; }
}

public interface IModifiers
{
    IEnumerable<IModifierValue> GetAllModifiers();
}
