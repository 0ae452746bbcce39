// Stand-in for UnityEngine.LayerMask (Unity engine): layer bit masks and the project's layer names.
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    [JsonObject(MemberSerialization.Fields)]
    [Serializable]
    public struct LayerMask
    {
        // Unity's built-in layers, then the layers that src/ names (project settings are not part of the scripts).
        static readonly string[] s_names = new string[32]
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Terrain", "Terrain - Obstacle", "Selection_Building", "Selection_Agent", "", "", "", "",
            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", ""
        };

        public int m_Mask;

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static int NameToLayer(string layerName)
        {
            int i = Array.IndexOf(s_names, layerName);
            return string.IsNullOrEmpty(layerName) ? -1 : i;
        }
    }
}
