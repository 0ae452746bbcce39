// Stand-in for UnityEngine.Object (Unity engine): identity, destroyed-object null semantics, Instantiate/Destroy/Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Gives each object a negative instance ID that decreases with every new object, and treats a
    /// destroyed object as null in ==, != and bool tests. Instantiate hands off to Cloner, and
    /// Destroy and DestroyImmediate hand off to Engine. The Find methods enumerate Engine.FindAll
    /// and return either its first match or all of them.
    /// </summary>
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }

    public class Object
    {
        static int s_nextId;
        internal bool m_destroyed;
        string m_name = "";
        int m_instanceId = --s_nextId;

        public HideFlags hideFlags { get; set; }

        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        internal virtual string GetName() => m_name;
        internal virtual void SetName(string value) { m_name = value ?? ""; }

        public int GetInstanceID() => m_instanceId;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_destroyed;

        public static implicit operator bool(Object exists) => !IsNull(exists);
        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn)
            {
                return xn && yn;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => m_instanceId;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal virtual Object CloneObject() => (Object)MemberwiseClone();
        internal void ResetIdentity() { m_instanceId = --s_nextId; m_destroyed = false; }

        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false, null, null);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, false, null, null);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj))
            {
                Engine.ScheduleDestroy(obj, t);
            }
        }

        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        /// <summary>
        /// allowDestroyingAssets is ignored in this stub, unlike Unity, which refuses to destroy an
        /// asset unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (!IsNull(obj))
            {
                Engine.DestroyNow(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null)
            {
                go.transform.root.gameObject.MoveToScene(SceneManagement.SceneManager.DontDestroyScene);
            }
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => (T)FindObjectOfType(typeof(T), includeInactive);
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            List<T> result = new List<T>();
            foreach (Object o in Engine.FindAll(typeof(T), includeInactive))
            {
                result.Add((T)o);
            }
            return result.ToArray();
        }

        public static Object FindObjectOfType(Type type) => FindObjectOfType(type, false);
        public static Object FindObjectOfType(Type type, bool includeInactive)
        {
            foreach (Object o in Engine.FindAll(type, includeInactive))
            {
                return o;
            }
            return null;
        }
    }
}
