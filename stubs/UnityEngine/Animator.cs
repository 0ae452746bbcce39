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
        public float frameRate { get; set; } = 30f;
        public WrapMode wrapMode { get; set; }
        public bool isLooping => wrapMode == WrapMode.Loop;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_parameters = new Dictionary<string, object>();

        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }

        T Get<T>(string name) => m_parameters.TryGetValue(name, out object v) && v is T t ? t : default;

        public void SetBool(string name, bool value) => m_parameters[name] = value;
        public bool GetBool(string name) => Get<bool>(name);
        public void SetFloat(string name, float value) => m_parameters[name] = value;
        public float GetFloat(string name) => Get<float>(name);
        public void SetInteger(string name, int value) => m_parameters[name] = value;
        public int GetInteger(string name) => Get<int>(name);
        public void SetTrigger(string name) => m_parameters[name] = true;
        public void ResetTrigger(string name) => m_parameters.Remove(name);
        public void Play(string stateName) => m_parameters["$state"] = stateName;
        public void Rebind() { }
    }
}
