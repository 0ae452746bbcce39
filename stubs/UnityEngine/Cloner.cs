// Stand-in for Unity's object cloning (Unity engine): Instantiate's deep copy of GameObject trees and serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly s_engine = typeof(Object).Assembly;
        static bool s_deep;

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (!(original is GameObject) && !(original is Component))
            {
                Object copy = CloneAsset(original, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = original is Component c ? c.m_gameObject : (GameObject)original;
            GameObject root = CloneTree(source, false, map);
            Engine.s_suspend++;
            try
            {
                root.name = source.name + "(Clone)";
                Transform t = root.m_transform;
                if (parent != null)
                {
                    t.SetParent(parent, false);
                }
                if (position.HasValue)
                {
                    t.position = position.Value;
                    t.rotation = rotation.Value;
                }
                else if (parent == null || worldSpace)
                {
                    t.position = source.m_transform.position;
                    t.rotation = source.m_transform.rotation;
                }
            }
            finally
            {
                Engine.s_suspend--;
            }
            Engine.SyncTree(root);
            return (Object)map[original];
        }

        internal static GameObject CloneTree(GameObject source, bool asset) => CloneTree(source, asset, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));

        static GameObject CloneTree(GameObject source, bool asset, Dictionary<object, object> map)
        {
            GameObject root;
            bool wasDeep = s_deep;
            s_deep = source.m_isAsset;
            Engine.s_suspend++;
            try
            {
                root = CloneNode(source, asset, map);
                foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                {
                    if (pair.Key is Component sc && !(sc is Transform))
                    {
                        CopyFields(sc, pair.Value, map);
                    }
                }
            }
            finally
            {
                Engine.s_suspend--;
                s_deep = wasDeep;
            }
            foreach (object o in map.Values)
            {
                if (o is ISerializationCallbackReceiver r && o is Component)
                {
                    r.OnAfterDeserialize();
                }
            }
            return root;
        }

        static GameObject CloneNode(GameObject source, bool asset, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name, source.m_transform is RectTransform, null, asset);
            go.m_activeSelf = source.m_activeSelf;
            go.layer = source.layer;
            go.tag = source.tag;
            go.hideFlags = source.hideFlags;
            go.m_transform.CopyFrom(source.m_transform);
            map[source] = go;
            map[source.m_transform] = go.m_transform;
            foreach (Component c in source.m_components)
            {
                if (c is Transform || c.m_destroyed)
                {
                    continue;
                }
                Component nc = (Component)CreateInstance(c.GetType());
                nc.m_gameObject = go;
                if (c is Behaviour b)
                {
                    ((Behaviour)nc).m_enabled = b.m_enabled;
                }
                go.m_components.Add(nc);
                map[c] = nc;
                Engine.OnComponentAdded(nc);
            }
            foreach (Transform child in source.m_transform.m_children)
            {
                GameObject cc = CloneNode(child.m_gameObject, asset, map);
                cc.m_transform.m_parent = go.m_transform;
                go.m_transform.m_children.Add(cc.m_transform);
            }
            return go;
        }

        static Object CloneAsset(Object original, Dictionary<object, object> map)
        {
            if (original is ScriptableObject so)
            {
                bool wasDeep = s_deep;
                s_deep = true;
                ScriptableObject copy = (ScriptableObject)CreateInstance(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map);
                s_deep = wasDeep;
                if (copy is ISerializationCallbackReceiver r)
                {
                    r.OnAfterDeserialize();
                }
                ScriptableObject.Initialise(copy);
                return copy;
            }
            Object clone = original.CloneObject();
            clone.ResetIdentity();
            return clone;
        }

        internal static object CreateInstance(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(type);
            }
        }

        static bool IsBaseType(Type t) => t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);

        internal static bool IsSkippedType(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsGenericType)
            {
                foreach (Type a in t.GetGenericArguments())
                {
                    if (typeof(Delegate).IsAssignableFrom(a))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        internal static bool HasAttribute(MemberInfo m, string name)
        {
            foreach (CustomAttributeData a in m.CustomAttributes)
            {
                if (a.AttributeType.Name == name)
                {
                    return true;
                }
            }
            return false;
        }

        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (s_fields.TryGetValue(type, out FieldInfo[] fields))
            {
                return fields;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && !IsBaseType(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsDefined(typeof(NonSerializedAttribute), false) && !HasAttribute(f, "OdinSerializeAttribute")) || IsSkippedType(f.FieldType))
                    {
                        continue;
                    }
                    bool engine = t.Assembly == s_engine;
                    bool serialized = f.IsPublic || HasAttribute(f, "SerializeField") || HasAttribute(f, "OdinSerializeAttribute") || HasAttribute(f, "SerializeReference");
                    if (engine || (serialized && !f.IsInitOnly))
                    {
                        list.Add(f);
                    }
                }
            }
            fields = list.ToArray();
            s_fields[type] = fields;
            return fields;
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(source.GetType()))
            {
                f.SetValue(target, CloneValue(f.GetValue(source), map));
            }
        }

        static object CloneValue(object v, Dictionary<object, object> map)
        {
            if (v == null)
            {
                return null;
            }
            Type t = v.GetType();
            if (v is Object uo)
            {
                return map.TryGetValue(uo, out object m) ? m : uo;
            }
            if (t.IsValueType || v is string || v is Type || IsSkippedType(t))
            {
                return v is Delegate ? null : v;
            }
            if (map.TryGetValue(v, out object done))
            {
                return done;
            }
            if (t.IsArray)
            {
                Array src = (Array)v;
                Array arr = Array.CreateInstance(t.GetElementType(), src.Length);
                map[v] = arr;
                for (int i = 0; i < src.Length; i++)
                {
                    arr.SetValue(CloneValue(src.GetValue(i), map), i);
                }
                return arr;
            }
            if (v is IList list && t.GetConstructor(Type.EmptyTypes) != null)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                map[v] = copy;
                foreach (object item in list)
                {
                    copy.Add(CloneValue(item, map));
                }
                return copy;
            }
            // Dictionaries are copied entry by entry here. Unity does not serialize dictionary
            // fields, so in Unity the clone keeps the dictionary its own field initializer gives
            // it.
            if (v is IDictionary dict && t.GetConstructor(Type.EmptyTypes) != null)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(t);
                map[v] = copy;
                foreach (DictionaryEntry e in dict)
                {
                    copy[CloneValue(e.Key, map)] = CloneValue(e.Value, map);
                }
                return copy;
            }
            string ns = t.Namespace ?? "";
            // Other objects from the System, Microsoft and Newtonsoft namespaces, and classes
            // without [Serializable] while s_deep is false, are handed over as the same reference.
            // Unity does not serialize such fields, so there the clone keeps the value its own
            // field initializer gives it.
            if (ns.StartsWith("System") || ns.StartsWith("Microsoft") || ns.StartsWith("Newtonsoft") || (!s_deep && !t.IsDefined(typeof(SerializableAttribute), false)))
            {
                return v;
            }
            object clone = CreateInstance(t);
            map[v] = clone;
            CopyFields(v, clone, map);
            return clone;
        }
    }
}
