/*
 * Plays UI and building feedback sounds by FMOD event path. The constructor builds one
 * AudioGeneric2DController per IdEvent path, keyed by that same path. Play looks the path up and
 * asks its controller to play, unless playback has been switched off through EnableSoundPlay.
 * Callers such as AudioUiComponent pass these path strings, so any string they play must be one of
 * the registered keys.
 */
using System.Collections.Generic;
using UnityEngine;
using FMOD;
using FMODUnity;

public class AudioUiManager
{
    /// <summary>
    /// FMOD Studio event paths for every UI sound the manager knows. Each value is also the lookup
    /// key in m_Controllers, so a new field here needs a matching constructor entry before Play can
    /// use it.
    /// </summary>
    public static class IdEvent
    {
        /// <summary>
        /// The three IGS_ paths are the only ones here outside the GUI_ naming, yet they are
        /// registered and gated exactly like the GUI click sounds.
        /// </summary>
        public static readonly string IGS_DestroyElmt = "event:/IGS_Generic_Building_Destroy";
        public static readonly string IGS_BuildingConstructionStep = "event:/IGS_Generic_Building_Create_Step";
        public static readonly string IGS_BuildingConstructionValid = "event:/IGS_Generic_Building_Create_Valid";

        /// <summary>
        /// Click_Research is the only field that plays the plain TypeC click path, while
        /// Click_ButtonC_Alt below plays its Alt variant.
        /// </summary>
        public static readonly string Click_Research = "event:/GUI_Button_Click_TypeC";
        public static readonly string Click_ResearchStart = "event:/GUI_ResearchStartFirst";
        public static readonly string Click_ResearchNext = "event:/GUI_ResearchStartNext";
        public static readonly string Click_ResearchCancel = "event:/GUI_ResearchCancel";
        public static readonly string Click_Worker_Add = "event:/GUI_Button_Click_Worker_Add";
        public static readonly string Click_Worker_Remove = "event:/GUI_Button_Click_Worker_Remove";

        /// <summary>
        /// Click_GameSpeed plays the TypeD click path, the only field mapped to it.
        /// </summary>
        public static readonly string Click_Tab = "event:/GUI_Button_Click_Tab";
        public static readonly string Click_GameSpeed = "event:/GUI_Button_Click_TypeD";

        /// <summary>
        /// In each pair, the _Alt field plays the same button type's _Alt event path.
        /// </summary>
        public static readonly string Click_ButtonA = "event:/GUI_Button_Click_TypeA";
        public static readonly string Click_ButtonA_Alt = "event:/GUI_Button_Click_TypeA_Alt";
        public static readonly string Click_ButtonB = "event:/GUI_Button_Click_TypeB";
        public static readonly string Click_ButtonB_Alt = "event:/GUI_Button_Click_TypeB_Alt";
        public static readonly string Click_ButtonC_Alt = "event:/GUI_Button_Click_TypeC_Alt";

        public static readonly string Click_ButtonE = "event:/GUI_Button_Click_TypeE";
        public static readonly string Click_ButtonE_Alt = "event:/GUI_Button_Click_TypeE_Alt";

        public static readonly string Click_ButtonF = "event:/GUI_Button_Click_TypeF";

        public static readonly string Click_ButtonG = "event:/GUI_Button_Click_TypeG";
        public static readonly string Click_ButtonG_Alt = "event:/GUI_Button_Click_TypeG_Alt";

        /// <summary>
        /// Dialog sounds, preloaded like the click sounds.
        /// </summary>
        public static readonly string Dialog_Appear = "event:/GUI_Dialog_Appear";
        public static readonly string Dialog_Valid = "event:/GUI_Dialog_Valid";

        // Tuto events
        public static readonly string Tuto_Entry_Valid = "event:/GUI_Tuto_Entry_Valid";
        /// <summary>
        /// The two Tuto paths are the only ones whose controllers are built without Preload = true,
        /// so they keep whatever default AudioGeneric2DController gives Preload.
        /// </summary>
        public static readonly string Tuto_Finished = "event:/GUI_Tuto_Finished";

        //menu Event 
        public static readonly string Menu_Hover_TypeA = "event:/GUI_Button_Hover_TypeA";
        /// <summary>
        /// TypeC hover has two alternates, Alt and Alt2, each with its own event path and
        /// controller.
        /// </summary>
        public static readonly string Menu_Hover_TypeB = "event:/GUI_Button_Hover_TypeB";
        public static readonly string Menu_Hover_TypeC = "event:/GUI_Button_Hover_TypeC";
        public static readonly string Menu_Hover_TypeC_Alt = "event:/GUI_Button_Hover_TypeC_Alt";
        public static readonly string Menu_Hover_TypeC_Alt2 = "event:/GUI_Button_Hover_TypeC_Alt2";

        /// <summary>
        /// DeleteItem and SfxVolumeFeedback are preloaded like the rest. Because Play goes through
        /// the same gate, the volume feedback sound is silenced too while EnableSoundPlay(false) is
        /// in effect.
        /// </summary>
        public static readonly string DeleteItem = "event:/GUI_Delete";

        /// <summary>
        /// Like every other field, this path must stay unique: the constructor's initializer adds
        /// each path as a key, and a repeated path would throw ArgumentException when the manager
        /// is built.
        /// </summary>
        public static readonly string SfxVolumeFeedback = "event:/GUI_SfxVolumeFeedback";
    }

    /// <summary>
    /// One controller per IdEvent path, keyed by the path string; filled once in the constructor
    /// and never added to or removed from afterwards in this class.
    /// </summary>
    private Dictionary<string, AudioGeneric2DController> m_Controllers;
    /// <summary>
    /// Gate for Play only; starts true, so sounds play until EnableSoundPlay(false) is called.
    /// </summary>
    private bool m_enableSoundPlay = true;

    /// <summary>
    /// Builds all thirty-two controllers up front, so every controller exists for the manager's
    /// whole lifetime and each Play call reuses the same controller object for its path.
    /// </summary>
    public AudioUiManager()
    {
        // Each entry's Event is set to the same path as its key, so the path a caller passes to
        // Play is also the path that controller plays.
        m_Controllers = new Dictionary<string, AudioGeneric2DController>
        {
            { IdEvent.IGS_DestroyElmt, new AudioGeneric2DController()
                {
                    Event = IdEvent.IGS_DestroyElmt,
                    Preload = true
                }
            },
            { IdEvent.IGS_BuildingConstructionStep, new AudioGeneric2DController()
                {
                    Event = IdEvent.IGS_BuildingConstructionStep,
                    Preload = true
                }
            },
            { IdEvent.IGS_BuildingConstructionValid, new AudioGeneric2DController()
                {
                    Event = IdEvent.IGS_BuildingConstructionValid,
                    Preload = true
                }
            },
            { IdEvent.Click_Research, new AudioGeneric2DController()
                {
                    Event = IdEvent.Click_Research,
                    Preload = true
                }
            },
            { IdEvent.Click_ResearchStart, new AudioGeneric2DController()
                {
                    Event = IdEvent.Click_ResearchStart,
                    Preload = true
                }
            },
            { IdEvent.Click_ResearchNext, new AudioGeneric2DController()
                {
                    Event = IdEvent.Click_ResearchNext,
                    Preload = true
                }
            },
            { IdEvent.Click_ResearchCancel, new AudioGeneric2DController()
                {
                    Event = IdEvent.Click_ResearchCancel,
                    Preload = true
                }
            },
            { IdEvent.Click_Worker_Add, new AudioGeneric2DController()
                {
                    Event = IdEvent.Click_Worker_Add,
                    Preload = true
                }
            },
            { IdEvent.Click_Worker_Remove, new AudioGeneric2DController()
                {
                    Event = IdEvent.Click_Worker_Remove,
                    Preload = true
                }
            },
            { IdEvent.Click_Tab, new AudioGeneric2DController()
                {
                    Event = IdEvent.Click_Tab,
                    Preload = true
                }
            },
            { IdEvent.Click_GameSpeed, new AudioGeneric2DController()
                {
                    Event = IdEvent.Click_GameSpeed,
                    Preload = true
                }
            },
            { IdEvent.Click_ButtonA, new AudioGeneric2DController()
                {
                    Event = IdEvent.Click_ButtonA,
                    Preload = true
                }
            },
            { IdEvent.Click_ButtonA_Alt, new AudioGeneric2DController()
                {
                    Event = IdEvent.Click_ButtonA_Alt,
                    Preload = true
                }
            },
            { IdEvent.Click_ButtonB, new AudioGeneric2DController()
                {
                    Event = IdEvent.Click_ButtonB,
                    Preload = true
                }
            },
            { IdEvent.Click_ButtonB_Alt, new AudioGeneric2DController()
                {
                    Event = IdEvent.Click_ButtonB_Alt,
                    Preload = true
                }
            },
            { IdEvent.Click_ButtonC_Alt, new AudioGeneric2DController()
                {
                    Event = IdEvent.Click_ButtonC_Alt,
                    Preload = true
                }
            },
            { IdEvent.Click_ButtonE, new AudioGeneric2DController()
                {
                    Event = IdEvent.Click_ButtonE,
                    Preload = true
                }
            },
            { IdEvent.Click_ButtonE_Alt, new AudioGeneric2DController()
                {
                    Event = IdEvent.Click_ButtonE_Alt,
                    Preload = true
                }
            },
            { IdEvent.Click_ButtonF, new AudioGeneric2DController()
                {
                    Event = IdEvent.Click_ButtonF,
                    Preload = true
                }
            },
            { IdEvent.Click_ButtonG, new AudioGeneric2DController()
                {
                    Event = IdEvent.Click_ButtonG,
                    Preload = true
                }
            },
            { IdEvent.Click_ButtonG_Alt, new AudioGeneric2DController()
                {
                    Event = IdEvent.Click_ButtonG_Alt,
                    Preload = true
                }
            },
            { IdEvent.Dialog_Appear, new AudioGeneric2DController()
                {
                    Event = IdEvent.Dialog_Appear,
                    Preload = true
                }
            },
            { IdEvent.Dialog_Valid, new AudioGeneric2DController()
                {
                    Event = IdEvent.Dialog_Valid,
                    Preload = true
                }
            },
            { IdEvent.Tuto_Entry_Valid, new AudioGeneric2DController()
                {
                    Event = IdEvent.Tuto_Entry_Valid
                }
            },
            { IdEvent.Tuto_Finished, new AudioGeneric2DController()
                {
                    Event = IdEvent.Tuto_Finished
                }
            },
            { IdEvent.Menu_Hover_TypeA, new AudioGeneric2DController()
                {
                    Event = IdEvent.Menu_Hover_TypeA,
                    Preload = true
                }
            },
            { IdEvent.Menu_Hover_TypeB, new AudioGeneric2DController()
                {
                    Event = IdEvent.Menu_Hover_TypeB,
                    Preload = true
                }
            },
            { IdEvent.Menu_Hover_TypeC, new AudioGeneric2DController()
                {
                    Event = IdEvent.Menu_Hover_TypeC,
                    Preload = true
                }
            },
            { IdEvent.Menu_Hover_TypeC_Alt, new AudioGeneric2DController()
                {
                    Event = IdEvent.Menu_Hover_TypeC_Alt,
                    Preload = true
                }
            },
            { IdEvent.Menu_Hover_TypeC_Alt2, new AudioGeneric2DController()
                {
                    Event = IdEvent.Menu_Hover_TypeC_Alt2,
                    Preload = true
                }
            },
            { IdEvent.DeleteItem, new AudioGeneric2DController()
                {
                    Event = IdEvent.DeleteItem,
                    Preload = true
                }
            },
            { IdEvent.SfxVolumeFeedback, new AudioGeneric2DController()
                {
                    Event = IdEvent.SfxVolumeFeedback,
                    Preload = true
                }
            }
        };
    }

    /// <summary>
    /// Plays the sound registered under fmodEvent, which must be one of the IdEvent paths, compared
    /// as an exact, case-sensitive string.
    /// </summary>
    public void Play(string fmodEvent)
    {
        // While disabled, the lookup is skipped as well, so an unknown or null path passes
        // silently here but throws once playback is enabled again.
        if( m_enableSoundPlay )
        {
            // An unregistered path throws KeyNotFoundException and a null path throws
            // ArgumentNullException from the dictionary indexer.
            m_Controllers[fmodEvent].Play();
        }        
    }

    /// <summary>
    /// Turns UI playback on or off for later Play calls. It only sets the flag and touches no
    /// controller, so a sound already started is not stopped by this call.
    /// </summary>
    public void EnableSoundPlay( bool enableSoundPlay )
    {
        m_enableSoundPlay = enableSoundPlay;
    }
}
