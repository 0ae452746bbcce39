/*
 * Keeps the active input bindings, one per input type guid, built from the default bindings and
 * then overridden by the user's bindings stored in the Controls settings. Callers get lists of
 * input sources, or combiner objects, filtered by input type. Every combiner handed out is
 * remembered, and RegisterBinding, RestoreDefault and Reset refresh their source lists so existing
 * references follow rebinding. Binding changes go into Core.GameSettings.Controls through Set and
 * reach the disk only when that holder is saved, for example through Save.
 */
using System;
using System.Collections.Generic;
using DORBEDEX;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
using UnityEngine.Events;

public class InputManager
{
    #region Variables
    internal bool IsControlsActive { get; private set; }
    List<InputBinding> m_defaultBindings = new List<InputBinding>();
    /// <summary>
    /// The active bindings, with at most one entry per input type guid, because CreateBinding
    /// replaces an existing entry instead of adding a second one.
    /// </summary>
    List<InputBinding> m_localSettings = new List<InputBinding>();
    /// <summary>
    /// Every combiner handed out, kept so its source list can be refreshed after rebinding.
    /// </summary>
    List<InputCombiner> m_inputCreated = new List<InputCombiner>();
    #endregion

    public InputManager(InputBinding[] a_defaultBindings)
    {
        IsControlsActive = true;

        m_defaultBindings = new List<InputBinding>(a_defaultBindings);

        // Reset settings if null
        if (Core.GameSettings.Controls.CurrentSettings.bindings == null)
        {
            Core.GameSettings.Controls.Set(new ControlsSettingsData().SetDefault());
            Core.GameSettings.Controls.Save();
        }

        foreach (InputBinding defaultBinding in m_defaultBindings)
        {
            CreateBinding(defaultBinding.inputType, defaultBinding.inputSource);
        }

        foreach (InputBinding userBinding in Core.GameSettings.Controls.CurrentSettings.bindings)
        {
            // A user binding replaces the default with the same guid, keeping the default's type;
            // user bindings whose type has no default are dropped.
            var binding = m_defaultBindings.Find((b) => b.inputType.guid == userBinding.inputType.guid);
            if (binding != null)
            {
                CreateBinding(binding.inputType, userBinding.inputSource);
            }
        }
    }

    #region Binding Input
    private void CreateBinding(InputType a_type, IInputSource a_source)
    {
        var binding = new InputBinding();
        binding.inputSource = a_source;
        binding.inputType = a_type;
        // Init runs on every source before validation. IsValid<IInputSource> accepts any source,
        // so only the type's Build and Internal options decide here.
        a_source.Init();

        if (!binding.IsValid<IInputSource>())
        {
            return;
        }

        int _index = m_localSettings.FindIndex((x) => x.inputType.guid == a_type.guid);
        if (_index > -1)
        {
            // An existing entry with the same guid is replaced in place, which keeps the list
            // order.
            m_localSettings[_index] = binding;
            return;
        }
        m_localSettings.Add(binding);
    }

    
    /// <summary>
    /// Create a new binding for a defined input type with input source as parameter. You can update input with a selected source.
    /// </summary>
    /// <param name="a_type">Input Type corresponding to a defined input corresponding to action interact, change value,...</param>
    /// <param name="a_source">Input Source corresponding to physical input like keyboard, gamepad, joystick,...</param>
    public InputBinding RegisterBinding(InputType a_type, IInputSource a_source)
    {
        var binding = new InputBinding();
        binding.inputSource = a_source;
        binding.inputType = a_type;
        a_source.Init();
        // The settings struct is edited and handed back through Set, which raises
        // OnSettingsChanged and marks unsaved changes; nothing is saved here.
        ControlsSettingsData _settings = Core.GameSettings.Controls.CurrentSettings;
        _settings.AddOrReplaceBinding(binding);
        CreateBinding(binding.inputType, binding.inputSource);
        Core.GameSettings.Controls.Set(_settings);
        UpdateInputCombiner();
        return binding;

    }
    /// <summary>
    /// Restore all input settings with the default configuration
    /// </summary>
    public void RestoreDefault()
    {
        // Clearing first drops bindings whose type has no default. The Controls settings are set
        // to defaults but not saved, so Reset can still return to the saved bindings.
        m_localSettings.Clear();
        foreach (InputBinding defaultBinding in m_defaultBindings)
        {
            CreateBinding(defaultBinding.inputType, defaultBinding.inputSource);
        }
        ControlsSettingsData _settings = new ControlsSettingsData().SetDefault();
        Core.GameSettings.Controls.Set(_settings);
        UpdateInputCombiner();
    }
    /// <summary>
    /// Reset all bindings with the default input configuration. Recreate all bindings as the last saved settings.
    /// </summary>
    public void Reset()
    {
        // The holder is reverted to its last saved value first, so the loops below rebuild from
        // saved data, with saved user bindings applied over the defaults by guid. Unlike the
        // constructor, user bindings are not matched against the defaults, and entries covered by
        // neither list are kept.
        Core.GameSettings.Controls.Reset();
        foreach (InputBinding defaultBinding in m_defaultBindings)
        {
            CreateBinding(defaultBinding.inputType, defaultBinding.inputSource);
        }
        foreach (InputBinding userBinding in Core.GameSettings.Controls.CurrentSettings.bindings)
        {
            CreateBinding(userBinding.inputType, userBinding.inputSource);
        }
        UpdateInputCombiner();
    }
    /// <summary>
    /// Mostly used for only local save (buggy feature). Prefer calling Update or custom input value to ensure reliable saving.
    /// </summary>
    public void Save()
    {
        Core.GameSettings.Controls.Save();
    }
    #endregion

    #region Activate Input

    /// <summary>
    /// Change inputs's active state
    /// </summary>
    /// <param name="a_isActive">Active state of input</param>
    public void SetControlsActive(bool a_isActive)
    {
        // Returns without effect when no manager is registered in Core.
        if(Core.InputManager == null)
        {
            return;
        }
        IsControlsActive = a_isActive;
        // Combiners hold the same source objects as the bindings, so this also switches every
        // combiner built from them. With an interface as T, no placeholder source is added.
        foreach (IInputSource input in GetKeyControls<IInputSource>())
        {
            input.SetState(IsControlsActive);
        }
    }
    #endregion

    #region Get Input

    public List<T> GetKeyControls<T>() where T : IInputSource
    {
        return GetKeyControlsFromList<T>(m_localSettings);
    }

    public List<T> GetKeyControls<T>(InputType a_type) where T : IInputSource
    {
        // Matches by guid, while the EInputType overload below matches by id.
        return GetKeyControlsFromList<T>(m_localSettings.FindAll((x) => x.inputType.guid == a_type.guid));
    }

    public List<T> GetKeyControls<T>(EInputType a_type) where T : IInputSource
    {
        return GetKeyControlsFromList<T>(m_localSettings.FindAll((x) => x.inputType.id == a_type));
    }

    /// <summary>
    /// Return all input sources of a defined Type associated with type of input (action, value, ...)
    /// </summary>
    /// <typeparam name="T">Input source type</typeparam>
    /// <param name="a_bindings"></param>
    /// <returns></returns>
    private List<T> GetKeyControlsFromList<T>(List<InputBinding> a_bindings) where T : IInputSource
    {
        var _controls = new List<T>();
        foreach (InputBinding binding in a_bindings)
        {
            if (binding.IsValid<T>())
            {
                _controls.Add((T)binding.inputSource);
            }
        }
        // When nothing valid matches and T is a class, one new default instance is added so
        // callers never get an empty list. E.g. GetKeyControls<InputSourceKey>(id) with no bound
        // key returns one InputSourceKey whose GetKey is always false, and the base
        // InputSourceAxis reports 0.
        if (_controls.Count == 0 && typeof(T).IsClass)
        {
            _controls.Add((T)Activator.CreateInstance(typeof(T)));
        }
        return _controls;
    }

    private void UpdateInputCombiner()
    {
        // Replaces each remembered combiner's source list with a fresh query for its type;
        // combiners of any other InputCombiner type are left unchanged.
        for(int _i = 0; _i < m_inputCreated.Count; ++_i)
        {
            if (m_inputCreated[_i] is InputAxisCombiner)
            {
                UpdateInputAxisCombiner(m_inputCreated[_i] as InputAxisCombiner);
            }
            else if (m_inputCreated[_i] is InputKeyCombiner)
            {
                UpdateInputKeyCombiner(m_inputCreated[_i] as InputKeyCombiner);
            }
        }
    }


    /// <summary>
    /// Each call builds a new combiner and keeps it in m_inputCreated for later refreshes.
    /// </summary>
    public InputAxisCombiner GetAxisControls(EInputType a_type)
    {
        List<InputSourceAxis> _controls = GetKeyControls<InputSourceAxis>(a_type);
        var _axisCombiner = new InputAxisCombiner(a_type, _controls);
        m_inputCreated.Add(_axisCombiner);
        return _axisCombiner;
    }
    private void UpdateInputAxisCombiner(InputAxisCombiner a_axisCombiner)
    {
        a_axisCombiner.m_inputSources = GetKeyControls<InputSourceAxis>(a_axisCombiner.m_type);
    }


    /// <summary>
    /// Same as GetAxisControls but for key sources; passing an EInputType selects this non-generic
    /// overload.
    /// </summary>
    public InputKeyCombiner GetKeyControls(EInputType a_type)
    {
        List<InputSourceKey> _controls = GetKeyControls<InputSourceKey>(a_type);
        var _axisCombiner = new InputKeyCombiner(a_type, _controls);
        m_inputCreated.Add(_axisCombiner);
        return _axisCombiner;
    }
    private void UpdateInputKeyCombiner(InputKeyCombiner a_keyCombiner)
    {
        a_keyCombiner.m_inputSources = GetKeyControls<InputSourceKey>(a_keyCombiner.m_type);
    }

    #endregion

    /// <summary>
    /// Returns the live list, so changes made by the caller alter the manager's bindings.
    /// </summary>
    public List<InputBinding> GetAllBindings()
    {
        return m_localSettings;
    }
}
