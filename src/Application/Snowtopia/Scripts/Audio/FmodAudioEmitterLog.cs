/*
 * Each frame, finds the StudioEventEmitter on this object or a parent and copies the name and
 * current value of every parameter of its event instance into an array shown in the Odin
 * inspector. When the instance is invalid or has no parameters, an empty array is stored instead.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using FMODUnity;
using FMOD;
using FMOD.Studio;

public class FmodAudioEmitterLog : MonoBehaviour
{
    [ShowInInspector]
    private StudioEventEmitter m_emitter;
    [ShowInInspector]
    private ParamEntry[] m_paramEntries;
    private void Start()
    {

    }

    void Update()
    {
        // With no emitter on this object or its parents, m_emitter is null and the next line
        // throws.
        m_emitter = GetComponentInParent<StudioEventEmitter>();
        if( m_emitter.EventInstance.isValid() )
        {
            int paramNb;
            m_emitter.EventInstance.getParameterCount(out paramNb);
            if( paramNb == 0 )
            {
                m_paramEntries = new ParamEntry[0];
                return;
            }

            m_paramEntries = new ParamEntry[paramNb];
            for( int i = 0; i < paramNb; ++i )
            {
                ParameterInstance p;
                m_emitter.EventInstance.getParameterByIndex(i, out p);
                PARAMETER_DESCRIPTION pDes;
                p.getDescription(out pDes);
                m_paramEntries[i].name = pDes.name;
                p.getValue(out m_paramEntries[i].value);
            }            
        }
        else
        {
            m_paramEntries = new ParamEntry[0];
            return;
        }
    }
}
