/*
 * Creates one FMOD Studio event instance per in-game mix snapshot path when constructed, and keeps
 * them in a dictionary keyed by that path. Start and Stop look up the instance for the given path,
 * write the call to the Audio debug log, then start it or stop it with fade-out allowed. The same
 * four instances are reused for every toggle.
 */
using System.Collections.Generic;
using UnityEngine;
using FMOD;
using FMODUnity;

public class AudioInGameMix
{
    public static class Id
    {
        public static readonly string IGM_BaseMix = "snapshot:/InGame/IGM_Base";
        public static readonly string IGM_FilterMusic = "snapshot:/InGame/IGM_FilterMusic";
        public static readonly string IGM_FilterIGS = "snapshot:/InGame/IGM_FilterIGS";
        public static readonly string IGM_SoloUI = "snapshot:/InGame/IGM_SoloUI";
    }

    private class MixSnapshot
    {
        public string Event;

        public FMOD.Studio.EventInstance Handle;

        public MixSnapshot(string eventName)
        {
            this.Event = eventName;
            this.Handle = RuntimeManager.CreateInstance(Event);
        }
    }

    private Dictionary<string, MixSnapshot> m_Snapshots;

    public AudioInGameMix()
    {
        m_Snapshots = new Dictionary<string, MixSnapshot>
        {
            { Id.IGM_BaseMix, new MixSnapshot( Id.IGM_BaseMix ) },
            { Id.IGM_FilterMusic, new MixSnapshot( Id.IGM_FilterMusic ) },
            { Id.IGM_FilterIGS, new MixSnapshot( Id.IGM_FilterIGS ) },
            { Id.IGM_SoloUI, new MixSnapshot( Id.IGM_SoloUI ) }
        };
    }

    public void Start(string IGM_Id)
    {
        Core.Debug["Audio"].Log.Write("IGM Start : " + IGM_Id);
        // A path other than the four Id values throws KeyNotFoundException here, after the log
        // line has already been written.
        m_Snapshots[IGM_Id].Handle.start();
    }

    public void Stop(string IGM_Id)
    {
        Core.Debug["Audio"].Log.Write("IGM Stop : " + IGM_Id);
        m_Snapshots[IGM_Id].Handle.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
    }
}
