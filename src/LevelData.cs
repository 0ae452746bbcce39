/*
 * Asset describing one level: its id, the scene it loads, name, thumbnail, snowfront count, rated
 * difficulty and terrain parameters, and its runtime data.
 */
using Sirenix.OdinInspector;
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "Snowtopia/Level")]
public class LevelData : SerializedScriptableObject {
    public Guid id;
    [TitleGroup("Info")]
    public string sceneName;

    public string publicName;

    public Sprite thumbnail;

    public int SnowfrontCount;

    /// <summary>
    /// Range only limits the inspector slider; values set from code are not clamped.
    /// </summary>
    [Range(0, 5)]
    public float Difficulty;
    [Range(0, 3)]
    public float ParameterAccessibility;
    [Range(0, 3)]
    public float ParameterDiversity;
    [Range(0, 3)]
    public float ParameterHomogeneity;
    [Range(0, 3)]
    public float ParameterBuildable;
    [Range(0, 3)]
    public float ParameterObstacles;

    [TitleGroup("Data")]
    public LevelRuntimeData RuntimeData;
}
