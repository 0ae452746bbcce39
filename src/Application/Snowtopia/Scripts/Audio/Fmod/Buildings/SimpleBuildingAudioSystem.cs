/*
 * Plays a building's FMOD sounds. OnSelect plays a positioned one-shot each time the building's
 * Selectable fires its select event. A construction loop runs from OnBeginConstruction until
 * OnEndConstruction. OnUpdate starts or stops a running loop so that it follows EnableLoopAudio.
 * OnStart must run before selection sounds can play, and OnDestroy undoes its subscription and
 * stops both loops.
 */
using DORBEDEX.Unity;
using FMOD.Studio;
using FMODUnity;

// Building audio: a one-shot when selected, a loop while under construction, and a loop while the building runs (EnableLoopAudio)
public class SimpleBuildingAudioSystem : IBuildingAudioSystem
{
    public BuildingController BuildingController { get; set; }

    public string SelectionEvent;
    public string ConstructionEvent;
    public string LoopEvent;

    public bool EnableLoopAudio { get; set; }

    private EventInstance m_constructionInstance;
    private EventInstance m_loopInstance;
    private bool m_loopPlaying;

    public void OnStart()
    {
        BuildingController.Selectable.OnSelect += OnSelect;
    }

    public void OnBeginConstruction()
    {
        m_constructionInstance = StartLoop(ConstructionEvent);
    }

    public void OnEndConstruction()
    {
        StopLoop(ref m_constructionInstance);
    }

    public void OnCreate()
    {
    }

    public void OnUpdate()
    {
        // m_loopPlaying holds the state last acted on, so each change of EnableLoopAudio creates
        // or stops one instance, not one per update.
        if (EnableLoopAudio && !m_loopPlaying)
        {
            m_loopInstance = StartLoop(LoopEvent);
            m_loopPlaying = true;
        }
        else if (!EnableLoopAudio && m_loopPlaying)
        {
            StopLoop(ref m_loopInstance);
            m_loopPlaying = false;
        }
    }

    public void OnDestroy()
    {
        BuildingController.Selectable.OnSelect -= OnSelect;
        StopLoop(ref m_constructionInstance);
        StopLoop(ref m_loopInstance);
        m_loopPlaying = false;
    }

    private void OnSelect(ISelectable a_selectable)
    {
        if (!string.IsNullOrEmpty(SelectionEvent))
        {
            Game.AudioQueriesService.PlayOneShot(SelectionEvent, BuildingController.GameObject.transform.position);
        }
    }

    private EventInstance StartLoop(string a_event)
    {
        if (string.IsNullOrEmpty(a_event))
        {
            // An empty event name gives a default, invalid instance, and StopLoop later skips it.
            return default(EventInstance);
        }
        EventInstance _instance = RuntimeManager.CreateInstance(a_event);
        RuntimeManager.AttachInstanceToGameObject(_instance, BuildingController.GameObject.transform);
        _instance.start();
        return _instance;
    }

    private void StopLoop(ref EventInstance a_instance)
    {
        if (a_instance.isValid())
        {
            a_instance.stop(STOP_MODE.ALLOWFADEOUT);
            a_instance.release();
        }
        // Resetting the field marks it as empty, so a second stop does nothing, for example
        // OnEndConstruction followed by OnDestroy.
        a_instance = default(EventInstance);
    }
}
