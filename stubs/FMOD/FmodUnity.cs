// Stand-in for FMOD for Unity 1.10 (FMODUnity): RuntimeManager, emitters and listener over the silent FMOD Studio
// stand-in; instances keep their state so the game reads back what it set.
using System;
using System.Collections.Generic;
using FMOD;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    public enum EmitterGameEvent
    {
        None,
        ObjectStart,
        ObjectDestroy,
        ObjectEnable,
        ObjectDisable
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class EventRefAttribute : Attribute
    {
    }

    public static class RuntimeUtils
    {
        public static VECTOR ToFMODVector(this Vector3 vector)
        {
            return new VECTOR { x = vector.x, y = vector.y, z = vector.z };
        }

        public static ATTRIBUTES_3D To3DAttributes(this Vector3 position)
        {
            return new ATTRIBUTES_3D { position = position.ToFMODVector(), forward = Vector3.forward.ToFMODVector(), up = Vector3.up.ToFMODVector() };
        }

        public static ATTRIBUTES_3D To3DAttributes(this Transform transform)
        {
            return new ATTRIBUTES_3D { position = transform.position.ToFMODVector(), forward = transform.forward.ToFMODVector(), up = transform.up.ToFMODVector() };
        }
    }

    public static class RuntimeManager
    {
        /// <summary>
        /// Any path gives a description in this stub, while FMOD for Unity throws
        /// EventNotFoundException when the event is not found.
        /// </summary>
        public static EventDescription GetEventDescription(string path)
        {
            return new EventDescription(path);
        }

        public static EventInstance CreateInstance(string path)
        {
            GetEventDescription(path).createInstance(out EventInstance instance);
            return instance;
        }

        /// <summary>
        /// This stub stops the instance right after release, so a one-shot ends as soon as it
        /// starts; FMOD for Unity lets it play to the end.
        /// </summary>
        public static void PlayOneShot(string path, Vector3 position = default)
        {
            EventInstance instance = CreateInstance(path);
            instance.set3DAttributes(position.To3DAttributes());
            instance.start();
            instance.release();
            instance.stop(STOP_MODE.IMMEDIATE);
        }

        /// <summary>
        /// This stub records the transform and sets the 3D attributes only once, while FMOD for
        /// Unity keeps the instance in a list and updates its 3D attributes from the transform
        /// every frame.
        /// </summary>
        public static void AttachInstanceToGameObject(EventInstance instance, Transform transform)
        {
            EventState state = instance.State;
            if (state != null)
            {
                state.AttachedTo = transform;
                state.Attributes = transform.To3DAttributes();
            }
        }

        public static void DetachInstanceFromGameObject(EventInstance instance)
        {
            EventState state = instance.State;
            if (state != null && state.AttachedTo != null)
            {
                state.Attributes = state.AttachedTo.To3DAttributes();
                state.AttachedTo = null;
            }
        }
    }

    public class StudioListener : MonoBehaviour
    {
    }

    public class StudioEventEmitter : MonoBehaviour
    {
        [EventRef]
        public string Event = "";
        public EmitterGameEvent PlayEvent = EmitterGameEvent.None;
        public EmitterGameEvent StopEvent = EmitterGameEvent.None;
        public bool AllowFadeout = true;
        public bool Preload;

        protected EventDescription eventDescription;
        protected EventInstance instance;
        readonly Dictionary<string, float> m_parameters = new Dictionary<string, float>();

        public EventInstance EventInstance => instance;

        protected virtual void Start()
        {
            if (Preload)
            {
                Lookup();
                eventDescription.loadSampleData();
            }
            HandleGameEvent(EmitterGameEvent.ObjectStart);
        }

        protected virtual void OnEnable()
        {
            HandleGameEvent(EmitterGameEvent.ObjectEnable);
        }

        protected virtual void OnDisable()
        {
            HandleGameEvent(EmitterGameEvent.ObjectDisable);
        }

        protected virtual void OnDestroy()
        {
            HandleGameEvent(EmitterGameEvent.ObjectDestroy);
            if (instance.isValid())
            {
                RuntimeManager.DetachInstanceFromGameObject(instance);
                instance.release();
            }
        }

        protected void HandleGameEvent(EmitterGameEvent gameEvent)
        {
            if (PlayEvent == gameEvent)
            {
                Play();
            }
            if (StopEvent == gameEvent)
            {
                Stop();
            }
        }

        public void Lookup()
        {
            eventDescription = RuntimeManager.GetEventDescription(Event);
        }

        public void Play()
        {
            if (string.IsNullOrEmpty(Event))
            {
                return;
            }
            if (!eventDescription.isValid() || eventDescription.m_path != Event)
            {
                Lookup();
                instance.release();
                instance.clearHandle();
            }
            if (!instance.isValid())
            {
                eventDescription.createInstance(out instance);
                RuntimeManager.AttachInstanceToGameObject(instance, transform);
                foreach (KeyValuePair<string, float> parameter in m_parameters)
                {
                    instance.setParameterValue(parameter.Key, parameter.Value);
                }
            }
            instance.start();
        }

        public void Stop()
        {
            if (instance.isValid())
            {
                instance.stop(AllowFadeout ? STOP_MODE.ALLOWFADEOUT : STOP_MODE.IMMEDIATE);
            }
        }

        public void SetParameter(string name, float value)
        {
            m_parameters[name] = value;
            if (instance.isValid())
            {
                instance.setParameterValue(name, value);
            }
        }

        public bool IsPlaying()
        {
            if (!instance.isValid())
            {
                return false;
            }
            instance.getPlaybackState(out PLAYBACK_STATE state);
            return state != PLAYBACK_STATE.STOPPED;
        }
    }
}
