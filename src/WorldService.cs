/*
 * Parents runtime-created objects under a single "Runtime Objects" root, grouped by category. Each
 * category gets one child object, created on first use and cached by name, and every registered
 * object is moved under its category.
 */
using DORBEDEX.Unity;
using UnityEngine;
using Unity.Mathematics;
using System.Collections.Generic;
using DORBEDEX;
using DORBEDEX.Unity.Framework;
using DORBEDEX.Unity.Geometry;
using System;

public class WorldService {
    GameObject m_rootObject;
    Dictionary<string, GameObject> m_parents = new Dictionary<string, GameObject>();

    public WorldService() {
        m_rootObject = new GameObject("Runtime Objects");
    }

    public GameObject CreateObject(string name, string category) {
        var go = new GameObject(name);
        Register(category, go);
        return go;
    }

    public T CreateObjectWithComponent<T>(string name, string category) where T : MonoBehaviour {
        var go = new GameObject(name);
        var component = go.AddComponent<T>();
        Register(category, go);
        return component;
    }

    public T Instantiate<T>(string category, T prefab) where T : UnityEngine.Object {
        var o = UnityEngine.Object.Instantiate(prefab);
        GameObject gameObject = null;

        // The clone is registered through its GameObject when it is a GameObject or a component;
        // any other object type is returned without being parented.
        if (o is GameObject) {
            gameObject = (GameObject)((object)o);
        } else if (o is Component) {
            gameObject = ((Component)((object)o)).gameObject;
        }

        if (gameObject != null) {
            Register(category, gameObject);
        }

        return o;
    }

    public void Register(string category, GameObject gameObject) {
        GameObject parent = null;
        // First use of a category creates its parent under the root; later uses reuse the cached
        // parent.
        if (!m_parents.ContainsKey(category)) {
            parent = new GameObject(category);
            parent.transform.parent = m_rootObject.transform;
            m_parents[category] = parent;
        } else {
            parent = m_parents[category];
        }

        gameObject.transform.parent = parent.transform;
    }
}
