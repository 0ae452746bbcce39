// Stand-in for UnityEngine.Animator, AnimationClip and WrapMode (Unity engine): parameters and clip data kept, nothing animated.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8,
        Clamp = 1
    }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
    }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_parameters = new Dictionary<string, object>();

        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public float speed { get; set; } = 1f;

        public void SetBool(string name, bool value) => m_parameters[name] = value;
        /// <summary>
        /// A trigger stays true in this stub, while Unity resets it once a transition uses it.
        /// </summary>
        public void SetTrigger(string name) => m_parameters[name] = true;
        public void Play(string stateName) => m_parameters["$state"] = stateName;
    }
}
