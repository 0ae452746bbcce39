// Stand-in for the Unity engine's object registry and script lifecycle: messages by reflection, destruction, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<ScriptableObject> s_scriptables = new List<ScriptableObject>();
        static readonly List<(Object obj, float time)> s_destroyQueue = new List<(Object, float)>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> s_messages = new Dictionary<(Type, string), MethodInfo>();
        internal static int s_suspend;

        internal static void Register(GameObject go) => s_objects.Add(go);
        internal static void Register(ScriptableObject so) => s_scriptables.Add(so);

        internal static List<GameObject> LiveObjects()
        {
            List<GameObject> list = new List<GameObject>(s_objects.Count);
            foreach (GameObject go in s_objects)
            {
                if (!go.m_destroyed)
                {
                    list.Add(go);
                }
            }
            return list;
        }

        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object))
            {
                foreach (ScriptableObject so in s_scriptables.ToArray())
                {
                    if (!so.m_destroyed && type.IsInstanceOfType(so))
                    {
                        yield return so;
                    }
                }
            }
            foreach (GameObject go in LiveObjects())
            {
                if (go.m_isAsset || (!includeInactive && !go.activeInHierarchy))
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go.m_components.ToArray())
                {
                    if (!c.m_destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        internal static readonly List<Camera> s_cameras = new List<Camera>();
        internal static readonly List<Collider> s_colliders = new List<Collider>();

        internal static List<T> Live<T>(List<T> list, bool includeInactive) where T : Component
        {
            list.RemoveAll(c => c.m_destroyed);
            return list.FindAll(c => includeInactive || c.m_gameObject.activeInHierarchy);
        }

        internal static void OnComponentAdded(Component c)
        {
            if (c.m_gameObject.m_isAsset)
            {
                return;
            }
            if (c is Camera cam)
            {
                s_cameras.Add(cam);
            }
            else if (c is Collider col)
            {
                s_colliders.Add(col);
            }
            if (c is MonoBehaviour mb && !c.m_gameObject.m_isAsset)
            {
                s_behaviours.Add(mb);
                SyncBehaviour(mb);
            }
        }

        internal static void SyncTree(GameObject go)
        {
            if (s_suspend > 0 || go.m_isAsset)
            {
                return;
            }
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is Behaviour b)
                {
                    SyncBehaviour(b);
                }
            }
            foreach (Transform child in go.m_transform.m_children.ToArray())
            {
                SyncTree(child.m_gameObject);
            }
        }

        internal static void SyncBehaviour(Behaviour b)
        {
            if (s_suspend > 0 || b.m_destroyed || !(b is MonoBehaviour mb) || mb.m_gameObject.m_isAsset)
            {
                return;
            }
            bool active = mb.m_gameObject.activeInHierarchy;
            if (active && !mb.m_awoken)
            {
                mb.m_awoken = true;
                Send(mb, "Awake");
                active = mb.m_gameObject.activeInHierarchy && !mb.m_destroyed;
            }
            bool enable = active && mb.m_enabled;
            if (enable && !mb.m_onEnableCalled)
            {
                mb.m_onEnableCalled = true;
                Send(mb, "OnEnable");
            }
            else if (!enable && mb.m_onEnableCalled)
            {
                mb.m_onEnableCalled = false;
                Send(mb, "OnDisable");
            }
            if (!active)
            {
                mb.StopAllCoroutines();
            }
        }

        internal static MethodInfo FindMessage(Type type, string name)
        {
            if (s_messages.TryGetValue((type, name), out MethodInfo m))
            {
                return m;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    break;
                }
            }
            s_messages[(type, name)] = m;
            return m;
        }

        internal static object Send(Object target, string name)
        {
            MethodInfo m = FindMessage(target.GetType(), name);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
                return null;
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay) => s_destroyQueue.Add((obj, Time.time + delay));

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform:
                    // The logged text stops after its first sentence, unlike Unity, whose message
                    // goes on to say that the game object should be destroyed instead; in both,
                    // the Transform stays in place.
                    Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
                    break;
                case Component c:
                    DestroyComponent(c);
                    c.m_gameObject.m_components.Remove(c);
                    break;
                case ScriptableObject so:
                    Send(so, "OnDisable");
                    Send(so, "OnDestroy");
                    so.m_destroyed = true;
                    s_scriptables.Remove(so);
                    break;
                default:
                    obj.m_destroyed = true;
                    break;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                if (mb.m_onEnableCalled)
                {
                    mb.m_onEnableCalled = false;
                    Send(mb, "OnDisable");
                }
                if (mb.m_awoken)
                {
                    Send(mb, "OnDestroy");
                }
            }
            c.m_destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            List<GameObject> tree = new List<GameObject>();
            Collect(go, tree);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.m_onEnableCalled)
                    {
                        mb.m_onEnableCalled = false;
                        Send(mb, "OnDisable");
                    }
                }
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_components.ToArray())
                {
                    DestroyComponent(c);
                }
                g.m_destroyed = true;
            }
            Transform parent = go.m_transform.m_parent;
            if (parent != null)
            {
                parent.m_children.Remove(go.m_transform);
            }
        }

        static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.m_transform.m_children)
            {
                Collect(child.m_gameObject, list);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            owner.m_coroutines.Add(co);
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (co.m_stack.Count > 0 && !co.m_done)
            {
                IEnumerator top = co.m_stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, co.m_owner);
                    co.Stop();
                    return;
                }
                if (!moved)
                {
                    co.m_stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.m_stack.Push(nested);
                    continue;
                }
                co.m_wait = y;
                co.m_endOfFrame = y is WaitForEndOfFrame;
                co.m_resumeFrame = Time.frameCount + 1;
                co.m_resumeTime = y is WaitForSeconds ws ? Time.time + ws.m_seconds : 0f;
                return;
            }
            co.Stop();
        }

        internal static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_done || co.m_endOfFrame != endOfFrame)
                {
                    continue;
                }
                if (co.m_owner.m_destroyed || !co.m_owner.m_gameObject.activeInHierarchy)
                {
                    co.Stop();
                    continue;
                }
                bool ready = co.m_wait switch
                {
                    WaitForSeconds _ => Time.time >= co.m_resumeTime,
                    AsyncOperation op => op.isDone,
                    Coroutine other => other.m_done,
                    WaitForEndOfFrame _ => true,
                    _ => Time.frameCount >= co.m_resumeFrame
                };
                if (ready)
                {
                    co.m_endOfFrame = false;
                    Advance(co);
                }
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }

        internal static void RunStart()
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (!mb.m_started && mb.isActiveAndEnabled)
                {
                    mb.m_started = true;
                    if (Send(mb, "Start") is IEnumerator routine)
                    {
                        mb.StartCoroutine(routine);
                    }
                }
            }
        }

        internal static void RunMessage(string name)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (mb.m_started && mb.isActiveAndEnabled)
                {
                    Send(mb, name);
                }
            }
        }

        internal static void ProcessDestroyQueue()
        {
            if (s_destroyQueue.Count > 0)
            {
                var due = s_destroyQueue.FindAll(d => d.time <= Time.time);
                s_destroyQueue.RemoveAll(d => d.time <= Time.time);
                foreach (var (obj, _) in due)
                {
                    DestroyNow(obj);
                }
            }
            s_objects.RemoveAll(g => g.m_destroyed);
            s_behaviours.RemoveAll(b => b.m_destroyed);
        }

        internal static void Reset()
        {
            foreach (GameObject go in LiveObjects())
            {
                if (go.m_transform.m_parent == null)
                {
                    DestroyNow(go);
                }
            }
            foreach (ScriptableObject so in s_scriptables.ToArray())
            {
                DestroyNow(so);
            }
            s_objects.Clear();
            s_behaviours.Clear();
            s_scriptables.Clear();
            s_destroyQueue.Clear();
            s_coroutines.Clear();
            s_cameras.Clear();
            s_colliders.Clear();
            s_suspend = 0;
        }
    }
}
