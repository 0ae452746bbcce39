// Stand-in for the FMOD Studio API (FMOD Studio 1.10 C# wrapper): event descriptions and instances that play nothing
// but keep their state (playback, parameters, 3D attributes) so the game reads back what it set.
using System.Collections.Generic;

namespace FMOD.Studio
{
    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE
    }

    public enum PLAYBACK_STATE
    {
        PLAYING,
        SUSTAINING,
        STOPPED,
        STARTING,
        STOPPING
    }

    public struct PARAMETER_DESCRIPTION
    {
        public string name;
        public int index;
        public float minimum;
        public float maximum;
        public float defaultvalue;
    }

    internal sealed class EventState
    {
        static readonly Dictionary<int, EventState> s_instances = new Dictionary<int, EventState>();
        static int s_lastHandle;

        public readonly int Handle;
        public readonly string Path;
        public readonly List<string> ParameterNames = new List<string>();
        public readonly List<float> ParameterValues = new List<float>();
        public PLAYBACK_STATE State = PLAYBACK_STATE.STOPPED;
        public int Starts;
        public ATTRIBUTES_3D Attributes;
        public UnityEngine.Transform AttachedTo;

        EventState(int handle, string path)
        {
            Handle = handle;
            Path = path;
        }

        // The instances that ended (released and stopped) after being started: event path -> starts
        static readonly SortedDictionary<string, int> s_ended = new SortedDictionary<string, int>();

        // FMOD Studio calls are thread-safe: the game's finaliser stops its instances from the GC thread
        public static EventState Create(string path)
        {
            lock (s_instances)
            {
                EventState state = new EventState(++s_lastHandle, path);
                s_instances[state.Handle] = state;
                return state;
            }
        }

        public static EventState Get(int handle)
        {
            lock (s_instances)
            {
                s_instances.TryGetValue(handle, out EventState state);
                return state;
            }
        }

        public static void Remove(int handle)
        {
            lock (s_instances)
            {
                if (s_instances.Remove(handle, out EventState state) && state.Starts > 0)
                {
                    s_ended.TryGetValue(state.Path, out int starts);
                    s_ended[state.Path] = starts + state.Starts;
                }
            }
        }

        public static List<EventState> All()
        {
            lock (s_instances)
            {
                return new List<EventState>(s_instances.Values);
            }
        }

        public static List<KeyValuePair<string, int>> AllEnded()
        {
            lock (s_instances)
            {
                return new List<KeyValuePair<string, int>>(s_ended);
            }
        }

        // Handles are not reused, so a stale instance of a previous run stays invalid
        public static void Reset()
        {
            lock (s_instances)
            {
                s_instances.Clear();
                s_ended.Clear();
            }
        }

        public int IndexOf(string name)
        {
            int index = ParameterNames.IndexOf(name);
            if (index < 0)
            {
                ParameterNames.Add(name);
                ParameterValues.Add(0f);
                index = ParameterNames.Count - 1;
            }
            return index;
        }
    }

    public struct EventDescription
    {
        internal string m_path;

        internal EventDescription(string path)
        {
            m_path = path;
        }

        public bool isValid()
        {
            return !string.IsNullOrEmpty(m_path);
        }

        public RESULT getPath(out string path)
        {
            path = m_path;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT createInstance(out EventInstance instance)
        {
            instance = isValid() ? new EventInstance(EventState.Create(m_path).Handle) : default;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT loadSampleData()
        {
            // Loads nothing and succeeds for any non-empty path, whereas FMOD starts loading the
            // event's sample data.
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }
    }

    public struct EventInstance
    {
        internal int m_handle;

        internal EventInstance(int handle)
        {
            m_handle = handle;
        }

        internal EventState State => EventState.Get(m_handle);

        public bool hasHandle()
        {
            return m_handle != 0;
        }

        public void clearHandle()
        {
            m_handle = 0;
        }

        public bool isValid()
        {
            return State != null;
        }

        RESULT Check(out EventState state)
        {
            state = State;
            return state != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT start()
        {
            RESULT result = Check(out EventState state);
            if (state != null)
            {
                state.State = PLAYBACK_STATE.PLAYING;
                // In this stub the instance reads PLAYING at once, whereas FMOD reports STARTING
                // until its next update processes the start.
                state.Starts++;
            }
            return result;
        }

        public RESULT stop(STOP_MODE mode)
        {
            RESULT result = Check(out EventState state);
            if (state != null)
            {
                // The mode is ignored and the state becomes STOPPED at once, unlike FMOD, where
                // ALLOWFADEOUT can leave an instance STOPPING while it fades out.
                state.State = PLAYBACK_STATE.STOPPED;
            }
            return result;
        }

        public RESULT release()
        {
            RESULT result = Check(out EventState state);
            // Freed once stopped: a playing instance plays to its end, which the silent stand-in reaches at once
            if (state != null)
            {
                state.State = PLAYBACK_STATE.STOPPED;
                EventState.Remove(m_handle);
            }
            return result;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE playbackState)
        {
            RESULT result = Check(out EventState state);
            playbackState = state != null ? state.State : PLAYBACK_STATE.STOPPED;
            return result;
        }

        public RESULT getDescription(out EventDescription description)
        {
            RESULT result = Check(out EventState state);
            description = new EventDescription(state?.Path);
            return result;
        }

        public RESULT setParameterValue(string name, float value)
        {
            RESULT result = Check(out EventState state);
            if (state != null)
            {
                // Any name is accepted and is added with value 0 before being set, unlike FMOD,
                // which returns ERR_EVENT_NOTFOUND for a parameter the event does not define.
                state.ParameterValues[state.IndexOf(name)] = value;
            }
            return result;
        }

        public RESULT getParameterValue(string name, out float value, out float finalvalue)
        {
            RESULT result = Check(out EventState state);
            int index = state != null ? state.ParameterNames.IndexOf(name) : -1;
            value = index >= 0 ? state.ParameterValues[index] : 0f;
            finalvalue = value;
            return index >= 0 ? RESULT.OK : result == RESULT.OK ? RESULT.ERR_EVENT_NOTFOUND : result;
        }

        public RESULT getParameterValue(string name, out float value)
        {
            return getParameterValue(name, out value, out float _);
        }

        public RESULT getParameterCount(out int count)
        {
            RESULT result = Check(out EventState state);
            count = state != null ? state.ParameterNames.Count : 0;
            return result;
        }

        public RESULT getParameterByIndex(int index, out ParameterInstance instance)
        {
            RESULT result = Check(out EventState state);
            bool inRange = state != null && index >= 0 && index < state.ParameterNames.Count;
            // Indices follow the order in which names were first set through setParameterValue,
            // not the event's own parameter order as in FMOD.
            instance = inRange ? new ParameterInstance(m_handle, index) : default;
            return inRange ? RESULT.OK : result == RESULT.OK ? RESULT.ERR_INVALID_PARAM : result;
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
        {
            RESULT result = Check(out EventState state);
            if (state != null)
            {
                state.Attributes = attributes;
            }
            return result;
        }
    }

    public struct ParameterInstance
    {
        readonly int m_handle;
        readonly int m_index;

        internal ParameterInstance(int handle, int index)
        {
            m_handle = handle;
            m_index = index;
        }

        public bool isValid()
        {
            EventState state = EventState.Get(m_handle);
            return state != null && m_index < state.ParameterNames.Count;
        }

        public RESULT getDescription(out PARAMETER_DESCRIPTION description)
        {
            description = default;
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            // Only name and index are filled in; minimum, maximum and defaultvalue stay 0, unlike
            // FMOD, which reports the parameter's range and default.
            description.name = EventState.Get(m_handle).ParameterNames[m_index];
            description.index = m_index;
            return RESULT.OK;
        }

        public RESULT getValue(out float value)
        {
            value = isValid() ? EventState.Get(m_handle).ParameterValues[m_index] : 0f;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }
    }
}
