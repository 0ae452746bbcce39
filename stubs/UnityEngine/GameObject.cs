// Stand-in for UnityEngine.GameObject (Unity engine): component container with activation, tags, layers and scene membership.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_isAsset;
        internal SceneData m_scene;
        string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, null) { }

        internal GameObject(string name, bool rect, Type[] components, bool asset = false)
        {
            this.name = name;
            m_isAsset = asset;
            m_transform = rect ? new RectTransform() : new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (!asset)
            {
                m_scene = SceneManager.ActiveSceneData;
                Engine.Register(this);
            }
            if (components != null)
            {
                foreach (Type t in components)
                {
                    AddComponent(t);
                }
            }
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any integer is stored as the layer here, while Unity reports an error for a value
        /// outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public string tag { get => m_tag; set => m_tag = value ?? "Untagged"; }
        /// <summary>
        /// A tag that is not defined simply gives false in this stub, whereas Unity also reports
        /// that the tag is not defined.
        /// </summary>
        public bool CompareTag(string tag) => m_tag == tag;
        public Scene scene => new Scene(m_scene);
        public bool activeSelf => m_activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.m_parent)
                {
                    if (!t.m_gameObject.m_activeSelf)
                    {
                        return false;
                    }
                }
                return !m_isAsset && !m_destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
            {
                return;
            }
            m_activeSelf = value;
            Engine.SyncTree(this);
        }

        internal void MoveToScene(SceneData scene)
        {
            m_scene = scene;
            foreach (Transform child in m_transform.m_children)
            {
                child.m_gameObject.MoveToScene(scene);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            // Asking for a Transform or RectTransform hands back the existing one, unlike Unity,
            // which logs that such a component is already added and returns null.
            if (componentType == typeof(Transform) || componentType == typeof(RectTransform))
            {
                return m_transform;
            }
            if (!(m_transform is RectTransform) && (componentType.Namespace ?? "").StartsWith("UnityEngine.UI"))
            {
                // A UI component turns the Transform of an object made by code into a RectTransform, as in Unity.
                RectTransform rect = new RectTransform { m_gameObject = this, m_parent = m_transform.m_parent };
                rect.CopyFrom(m_transform);
                rect.m_children.AddRange(m_transform.m_children);
                rect.m_children.ForEach(child => child.m_parent = rect);
                if (rect.m_parent != null)
                {
                    rect.m_parent.m_children[rect.m_parent.m_children.IndexOf(m_transform)] = rect;
                }
                m_components[m_components.IndexOf(m_transform)] = rect;
                m_transform = rect;
            }
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                {
                    if (required != null && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
            // A second instance of a type marked DisallowMultipleComponent is still created and
            // added here, unlike Unity, which refuses it and returns null.
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_gameObject = this;
            m_components.Add(c);
            Engine.OnComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c) && !c.m_destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in m_components)
            {
                if (c is T t && !c.m_destroyed)
                {
                    results.Add(t);
                }
            }
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            List<Component> list = new List<Component>();
            CollectChildren(typeof(T), includeInactive, list, false);
            foreach (Component c in list)
            {
                results.Add((T)(object)c);
            }
        }

        void CollectChildren(Type type, bool includeInactive, List<Component> list, bool firstOnly)
        {
            if (!includeInactive && !m_activeSelf)
            {
                return;
            }
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c) && !c.m_destroyed)
                {
                    list.Add(c);
                    if (firstOnly)
                    {
                        return;
                    }
                }
            }
            foreach (Transform child in m_transform.m_children)
            {
                child.m_gameObject.CollectChildren(type, includeInactive, list, firstOnly);
                if (firstOnly && list.Count > 0)
                {
                    return;
                }
            }
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);

        public T GetComponentInParent<T>(bool includeInactive)
        {
            T[] all = GetComponentsInParent<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            GetComponentsInParent(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInParent<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                if (!includeInactive && !t.m_gameObject.activeInHierarchy && !t.m_gameObject.m_isAsset)
                {
                    continue;
                }
                foreach (Component c in t.m_gameObject.m_components)
                {
                    if (c is T tc && !c.m_destroyed)
                    {
                        results.Add(tc);
                    }
                }
            }
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                foreach (GameObject go in Engine.LiveObjects())
                {
                    if (go.m_transform.m_parent == null && go.activeInHierarchy && go.name == path.Substring(0, slash))
                    {
                        Transform t = go.m_transform.Find(path.Substring(slash + 1));
                        if (t != null && t.gameObject.activeInHierarchy)
                        {
                            return t.gameObject;
                        }
                    }
                }
                return null;
            }
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
