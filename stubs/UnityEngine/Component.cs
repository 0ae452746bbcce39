// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity engine): components, enabling, coroutines.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject?.m_transform;
        public string tag { get => m_gameObject.tag; set => m_gameObject.tag = value; }
        public bool CompareTag(string tag) => m_gameObject.CompareTag(tag);
        /// <summary>
        /// In this stub a component may lack a GameObject, which gives a null transform and a name
        /// kept on the component itself, unlike Unity, where every component sits on a GameObject.
        /// </summary>
        internal override string GetName() => m_gameObject != null ? m_gameObject.name : base.GetName();
        internal override void SetName(string value)
        {
            if (m_gameObject != null)
            {
                m_gameObject.name = value;
            }
            else
            {
                base.SetName(value);
            }
        }

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => m_gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => m_gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled != value)
                {
                    m_enabled = value;
                    Engine.SyncBehaviour(this);
                }
            }
        }

        public bool isActiveAndEnabled => m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy && !m_destroyed;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_started;
        internal bool m_awoken;
        internal bool m_onEnableCalled;
        internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_coroutines.ToArray())
            {
                c.Stop();
            }
        }
    }
}
