/*
 * Stores a PolygonMap in a ScriptableObject by mirroring it into serialized fields. The live map
 * sits in a non-serialized field, and Save only sets a dirty flag. The next OnBeforeSerialize then
 * copies the graph data, size and layers from the map, or clears them if the map is null.
 * OnAfterDeserialize rebuilds a new map from those fields, so edits not followed by Save give way
 * to the last saved snapshot on reload.
 */
using DORBEDEX.Unity;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;

using static PolygonGraph;
using Random = System.Random;

[CreateAssetMenu(menuName = "Snowtopia/Editor/PolygonMapAsset")]
public class PolygonMapAsset : SerializedScriptableObject, ISerializationCallbackReceiver
{
    [SerializeField]
    [HideInInspector]
    PolygonGraph.PolygonGraphData PolygonGraphData;

    [SerializeField]
    [HideInInspector]
    float Width;

    [SerializeField]
    [HideInInspector]
    float Height;

    [SerializeField]
    [HideInInspector]
    Dictionary<string, object> Layers;

    [NonSerialized]
    PolygonGraph.PolygonMap m_polygonMap;

    /// <summary>
    /// Not serialized, so it is false after every load; assigning PolygonMap does not set it.
    /// </summary>
    [NonSerialized]
    bool m_dirty;


    public PolygonGraph.PolygonMap PolygonMap
    {
        get => m_polygonMap;
        set => SetPolygonMap(value);
    }


    void SetPolygonMap(PolygonGraph.PolygonMap value)
    {
        m_polygonMap = value;
    }

    public void Save()
    {
        m_dirty = true;
    }


    protected override void OnBeforeSerialize()
    {
        Debug.Log("OnBeforeSerialize");

        if (m_dirty)
        {
            Debug.Log("Save Graph Data");

            if (PolygonMap != null)
            {
                PolygonGraphData = PolygonMap.PolygonGraph.Save();
                Width = PolygonMap.Width;
                Height = PolygonMap.Height;
                Layers = PolygonMap.Layers;
            }
            else
            {
                PolygonGraphData = null;
                Width = 0;
                Height = 0;
                Layers = null;
            }
            m_dirty = false;
        }
        // Called after the fields are updated, so Odin serializes the new values, including the
        // Layers dictionary.
        base.OnBeforeSerialize();
    }

    protected override void OnAfterDeserialize()
    {
        // The base call runs first so the Odin-serialized fields such as Layers are restored
        // before the map is rebuilt.
        base.OnAfterDeserialize();

        Debug.Log("OnAfterDeserialize");
        PolygonalGraph graph = new PolygonalGraph();
        graph.Load(PolygonGraphData);
        m_polygonMap = new PolygonGraph.PolygonMap(graph, Width, Height);
        m_polygonMap.SetLayers(Layers);
    }
}
