/*
 * Runtime value of one animation parameter, together with the definition used to normalise it.
 */
using System;
using UnityEngine;

[Serializable]
public class VisitorAnimationParam
{
    [SerializeField]
    public IVisitorAnimationParamDefinition definition;
        
    [SerializeField]
    public float value;
        
    public VisitorAnimationParam(IVisitorAnimationParamDefinition a_definition)
    {
        this.definition = a_definition;
    }
}
