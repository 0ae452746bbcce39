/*
 * Stops the referenced emitter whenever this component is disabled, and does nothing when no
 * emitter has been assigned.
 */
using Sirenix.OdinInspector;
using Unity.Mathematics;
using UnityEngine;

public class AudioVisitorStandaloneComponent : SerializedMonoBehaviour	
{
    
    [TitleGroup("Reference")] public StudioEventEmitterExtended SkiierEmitter;
       
    private void OnDisable()
    {
        StopAudioEvent();       
    }

    private void StopAudioEvent()
    {
        if (SkiierEmitter == null) return;
        SkiierEmitter.Stop();
    }
}
