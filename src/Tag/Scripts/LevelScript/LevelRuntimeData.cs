/*
 * Asset holding tree instance transforms gathered at runtime. Initialise replaces the list with an
 * empty one, discarding earlier entries.
 */
using System.Collections.Generic;
using Snowtopia.Graphics.Instancing;
using UnityEngine;

using Sirenix.OdinInspector;

[CreateAssetMenu]
public class LevelRuntimeData : SerializedScriptableObject
{
    [HideInInspector] public List<InstanceTransform> TreeInstances;
    
    public void Initialise()
    {
        TreeInstances = new List<InstanceTransform>();
    }
}
