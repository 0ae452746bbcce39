/*
 * Asset that defines an animation parameter's id and value range, used to turn raw values into
 * 0..1 curve inputs.
 */
using System;
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(menuName = "Snowtopia/Animation/Param")]
[Serializable]
public class VisitorAnimationParamDefinition : SerializedScriptableObject, IVisitorAnimationParamDefinition
{
    [SerializeField]
    private EVisitorAnimationParam m_id;

    public EVisitorAnimationParam GetId()
    {
        return m_id;
    }

    [SerializeField]
    private Vector2 m_range = new Vector2(0, 1);

    private float GetValueClamped(float a_value)
    {
        return Mathf.Clamp(a_value, m_range.x, m_range.y);
    }
    
    /// <summary>
    /// Clamps first: with a range of (0, 20), an input of 25 becomes 20, the top of the range, and
    /// maps to 1.
    /// </summary>
    public float GetValueNormalized(float a_value)
    {
        return DORBEDEX.Unit.Map(m_range.x, m_range.y, 0, 1, GetValueClamped(a_value));
    }
}
