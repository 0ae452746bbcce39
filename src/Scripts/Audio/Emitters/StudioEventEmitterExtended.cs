using FMODUnity;

// FMOD emitter whose event instance can be created first, have its parameters set, then be started
// (StudioEventEmitter.Play creates and starts at once).
public class StudioEventEmitterExtended : StudioEventEmitter
{
    public void PrepareToPlay()
    {
        if (!instance.isValid() && !string.IsNullOrEmpty(Event))
        {
            Lookup();
            eventDescription.createInstance(out instance);
            RuntimeManager.AttachInstanceToGameObject(instance, transform);
        }
    }

    public void StartInstance()
    {
        PrepareToPlay();
        Play();
    }
}
