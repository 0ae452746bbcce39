using DORBEDEX.Unity;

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

    private AudioGameObjectController m_construction;
    private AudioGameObjectController m_loop;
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
        Stop(m_construction);
        m_construction = null;
    }

    public void OnCreate()
    {
        if (!string.IsNullOrEmpty(LoopEvent))
        {
            m_loop = new AudioGameObjectController { Event = LoopEvent, GameObject = BuildingController.GameObject };
        }
    }

    public void OnUpdate()
    {
        if (m_loop == null || m_loopPlaying == EnableLoopAudio)
        {
            return;
        }

        m_loopPlaying = EnableLoopAudio;
        if (m_loopPlaying)
        {
            m_loop.PrepareInstance();
            m_loop.StartInstance();
        }
        else
        {
            m_loop.StopInstance();
        }
    }

    public void OnDestroy()
    {
        BuildingController.Selectable.OnSelect -= OnSelect;

        Stop(m_construction);
        Stop(m_loop);
    }

    private void OnSelect(ISelectable a_selectable)
    {
        if (!string.IsNullOrEmpty(SelectionEvent))
        {
            Game.AudioQueriesService.PlayOneShot(SelectionEvent, BuildingController.GameObject.transform.position);
        }
    }

    private AudioGameObjectController Play(string a_event)
    {
        if (string.IsNullOrEmpty(a_event))
        {
            return null;
        }

        AudioGameObjectController controller = new AudioGameObjectController { Event = a_event, GameObject = BuildingController.GameObject };
        controller.PrepareInstance();
        controller.StartInstance();
        return controller;
    }

    private static void Stop(AudioGameObjectController a_controller)
    {
        if (a_controller != null)
        {
            a_controller.StopInstance();
            a_controller.ReleaseInstance();
        }
    }
}
