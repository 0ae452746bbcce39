/*
 * Parameter definition with the same clamp-and-map normalisation as the asset version, but created
 * from an id in code instead of as an asset.
 */
using System;
using UnityEngine;
using Sirenix.OdinInspector;

[Serializable]
public class VisitorAnimationParamDefinitionDummy : IVisitorAnimationParamDefinition
{
    [SerializeField]
    private EVisitorAnimationParam m_id;

    public VisitorAnimationParamDefinitionDummy(EVisitorAnimationParam a_id)
    {
        this.m_id = a_id;
    }
    
    public EVisitorAnimationParam GetId()
    {
        return m_id;
    }
    
    /// <summary>
    /// The constructor does not set the range, so it stays 0..1 and values outside it clamp to its
    /// ends.
    /// </summary>
    [SerializeField]
    private Vector2 m_range = new Vector2(0, 1);

    private float GetValueClamped(float a_value)
    {
        return Mathf.Clamp(a_value, m_range.x, m_range.y);
    }

    public float GetValueNormalized(float a_value)
    {
        return DORBEDEX.Unit.Map(m_range.x, m_range.y, 0, 1, GetValueClamped(a_value));
    }
}
