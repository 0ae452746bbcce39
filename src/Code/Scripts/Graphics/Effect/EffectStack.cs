/*
 * Effects are queued during a frame with PushEffectThisFrame; OnPreRender runs them in push order
 * and then empties the list, so effects must be pushed again every frame.
 */
using System.Collections.Generic;


// Handles all effects (the order of each effect matters)
public class EffectStack
{
    public List<IEffect> m_effectsThisFrame;


    public EffectStack() 
    {
        m_effectsThisFrame = new List<IEffect>();    
    }


    public void OnPreRender()
    {
        foreach(IEffect effect in m_effectsThisFrame)
        {
            effect.OnPreRender();
        }
        m_effectsThisFrame.Clear();
    }

    public void PushEffectThisFrame(IEffect effect)
    {
        m_effectsThisFrame.Add(effect);
    }

}
