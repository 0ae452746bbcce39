/*
 * An Odin-serialized asset type with no members of its own.
 */
using UnityEngine;
using System;
using Sirenix.OdinInspector;

namespace SpiritLand.BuildingSystem
{
    [Serializable]
    public class BuildingTemplateAsset : SerializedScriptableObject
    {
    }
}
