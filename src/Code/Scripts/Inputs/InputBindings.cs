/*
 * Stores a list of bindings in an asset, each pairing an input type with an input source;
 * IsValid<T> decides whether a binding applies to a given source type in the current build.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System;

[CreateAssetMenu(menuName = "Snowtopia/Inputs")]
public class InputBindings : SerializedScriptableObject
{
    /// <summary>
    /// NonSerialized keeps Unity's serializer off the array and OdinSerialize lets Odin store it,
    /// including the interface-typed sources; list entries are labelled by ToString.
    /// </summary>
    [OdinSerialize, NonSerialized, ListDrawerSettings(ListElementLabelName = nameof(ToString))]
    public InputBinding[] bindings = new InputBinding[] { };
}

[Serializable]
public class InputBinding
{
    [TitleGroup("Input definition"), InlineProperty, HideLabel]
    public InputType inputType = null;
    [TitleGroup("Input source"), InlineProperty, HideLabel]
    public IInputSource inputSource = null;

    public override string ToString()
    {
        if (inputType == null) return "InputBinding[null]";
        return inputType.name;
    }

    /// <summary>
    /// True only if the type has the Build option, is not Internal outside debug builds, and the
    /// source is a T.
    /// </summary>
    public bool IsValid<T>() where T : IInputSource
    {
        bool _isValid = true;
        if (!inputType.options.HasFlag(EInpuOption.Build))
        {
            _isValid = false;
        }
        else if (!Debug.isDebugBuild && inputType.options.HasFlag(EInpuOption.Internal))
        {
            _isValid = false;
        }
        if (!(inputSource is T))
        {
            _isValid = false;
        }
        return _isValid;
    }

}
