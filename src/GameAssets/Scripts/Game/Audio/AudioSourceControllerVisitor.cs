/*
 * Holds inspector references to a visitor's extended event emitter and its focus component,
 * grouped under a Reference title.
 */
using FMODUnity;
using Sirenix.OdinInspector;
using UnityEngine;

public class AudioSourceControllerVisitor : AudioSourceController
{
    [TitleGroup("Reference")]
    public StudioEventEmitterExtended EventEmitter;

    [TitleGroup("Reference")]
    public AudioSourceFocus AudioSourceFocus;
}
