/*
 * Keeps one element's durability as a 0 to 1 fraction. Update lowers it by CurrentLosNormalized
 * times the elapsed time, and Repair raises it by a given amount; both results are clamped to
 * 0..1. DurabilityService compares the value against InterventionNormalized to decide whether
 * repair is needed.
 */
using System;
using DORBEDEX;
using UnityEngine;
using Sirenix.OdinInspector;

public class DurabilityAspect : IGameElementAspect
{
    public IGameElement Owner { get; set; }
    public Guid Guid { get; set; }
    public float DurabilityNormalized => m_currentDurabilityNormalized;
    public float DurabilityPercent => m_currentDurabilityNormalized * 100;
    [SerializeField]
    private float m_currentDurabilityNormalized;
    public float CurrentLosNormalized;
    /// <summary>
    /// Durability never goes below 0, so this default of -1 means the element never counts as
    /// needing repair until the threshold is set.
    /// </summary>
    public float InterventionNormalized = -1f;
    public float RepairTargetNormalized = 1f;
    public int Priority;

    public DurabilityAspect(float a_baseNormalizedDurability = 1f, float a_defaultNormalizedLostDurabilty = 0f)
    {
        Guid = Guid.NewGuid();
        m_currentDurabilityNormalized = a_baseNormalizedDurability;
        CurrentLosNormalized = a_defaultNormalizedLostDurabilty;
    }

    /// <summary>
    /// Example: a loss rate of 0.1 with a delta of 2 takes 0.8 down to 0.6, and the clamp stops the
    /// value at 0.
    /// </summary>
    public void Update(float a_gameDeltaTime)
    { m_currentDurabilityNormalized = Mathf.Clamp01(m_currentDurabilityNormalized - (CurrentLosNormalized * a_gameDeltaTime)); }

    public void Repair(float a_valueNormalized)
    { m_currentDurabilityNormalized = Mathf.Clamp01(m_currentDurabilityNormalized + a_valueNormalized); }
}
