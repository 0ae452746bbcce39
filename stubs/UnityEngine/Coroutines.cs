// Stand-in for UnityEngine's coroutine types (Unity engine): Coroutine, yield instructions and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_root;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal bool m_endOfFrame;
        internal int m_resumeFrame;
        internal float m_resumeTime;
        internal bool m_done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_root = routine;
            m_stack.Push(routine);
        }

        internal void Stop()
        {
            m_done = true;
            m_owner.m_coroutines.Remove(this);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    /// <summary>
    /// Reset is not overridden in this stub, so calling it in the middle of a wait keeps the old
    /// deadline, unlike Unity, whose WaitForSecondsRealtime overrides Reset to restart the timer;
    /// here the deadline goes back to -1 only once keepWaiting reports false.
    /// </summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_until = -1f;

        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (m_until < 0f)
                {
                    m_until = Time.realtimeSinceStartup + waitTime;
                }
                if (Time.realtimeSinceStartup < m_until)
                {
                    return true;
                }
                m_until = -1f;
                return false;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> m_completed;

        public bool isDone { get; private set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    value(this);
                }
                else
                {
                    m_completed += value;
                }
            }
            remove => m_completed -= value;
        }

        internal void Complete()
        {
            isDone = true;
            progress = 1f;
            m_completed?.Invoke(this);
        }
    }
}
