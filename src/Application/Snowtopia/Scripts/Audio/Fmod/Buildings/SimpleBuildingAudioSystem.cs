using DORBEDEX.Unity;
using FMOD.Studio;
using FMODUnity;

/// <summary>
/// Audio of a building: a sound on selection, a loop while it is built and its own loop once created
/// </summary>
public class SimpleBuildingAudioSystem : IBuildingAudioSystem
{
    public BuildingController BuildingController { get; set; }

    public string SelectionEvent;
    public string ConstructionEvent;
    public string LoopEvent;

    /// <summary>
    /// Whether the loop of the created building plays (e.g. only while the building is open)
    /// </summary>
    public bool EnableLoopAudio = true;

    private EventInstance m_construction;
    private EventInstance m_loop;
    private bool m_created;
    private bool m_loopPlaying;

    public void OnStart()
    {
        BuildingController.Selectable.OnSelect += OnSelect;
    }

    public void OnBeginConstruction()
    {
        m_construction = Play(ConstructionEvent);
    }

    public void OnEndConstruction()
    {
        Stop(ref m_construction);
    }

    public void OnCreate()
    {
        m_created = true;
    }

    public void OnUpdate()
    {
        if (!m_created || string.IsNullOrEmpty(LoopEvent) || m_loopPlaying == EnableLoopAudio)
        {
            return;
        }

        m_loopPlaying = EnableLoopAudio;
        if (m_loopPlaying)
        {
            m_loop = Play(LoopEvent);
        }
        else
        {
            Stop(ref m_loop);
        }
    }

    public void OnDestroy()
    {
        BuildingController.Selectable.OnSelect -= OnSelect;

        Stop(ref m_construction);
        Stop(ref m_loop);
    }

    private void OnSelect(ISelectable a_selectable)
    {
        if (!string.IsNullOrEmpty(SelectionEvent))
        {
            Game.AudioQueriesService.PlayOneShot(SelectionEvent, BuildingController.GameObject.transform.position);
        }
    }

    private EventInstance Play(string a_event)
    {
        if (string.IsNullOrEmpty(a_event))
        {
            return default(EventInstance);
        }

        EventInstance instance = RuntimeManager.CreateInstance(a_event);
        RuntimeManager.AttachInstanceToGameObject(instance, BuildingController.GameObject.transform);
        instance.start();
        return instance;
    }

    private static void Stop(ref EventInstance a_instance)
    {
        if (a_instance.isValid())
        {
            a_instance.stop(STOP_MODE.ALLOWFADEOUT);
            a_instance.release();
        }
        a_instance = default(EventInstance);
    }
}
