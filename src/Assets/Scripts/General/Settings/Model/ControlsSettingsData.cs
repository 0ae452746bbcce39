using System;

[Serializable]
public struct ControlsSettingsData
{
    // The user's bindings, those that differ from the defaults
    public InputBinding[] bindings;

    public ControlsSettingsData SetDefault()
    {
        bindings = new InputBinding[0];
        return this;
    }

    public ControlsSettingsData Verification()
    {
        if (bindings == null)
        {
            bindings = new InputBinding[0];
        }
        else if (Array.Exists(bindings, b => b == null || b.inputType == null || b.inputSource == null))
        {
            bindings = Array.FindAll(bindings, b => b != null && b.inputType != null && b.inputSource != null);
        }
        return this;
    }

    // Always a new array: the holder's saved copy shares the old one, so the change is seen
    public void AddOrReplaceBinding(InputBinding a_binding)
    {
        InputBinding[] _bindings = bindings ?? new InputBinding[0];
        int _index = Array.FindIndex(_bindings, b => b.inputType.guid == a_binding.inputType.guid);
        InputBinding[] _result = new InputBinding[_index >= 0 ? _bindings.Length : _bindings.Length + 1];
        Array.Copy(_bindings, _result, _bindings.Length);
        _result[_index >= 0 ? _index : _bindings.Length] = a_binding;
        bindings = _result;
    }
}
