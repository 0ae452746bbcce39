// Stand-in for DORBEDEX.Unity.GameObjectBuilder (DORBEDEX framework): creates a child GameObject and adds components to it.
using System;
using UnityEngine;

namespace DORBEDEX.Unity
{
    public class GameObjectBuilder
    {
        public GameObject GameObject;

        public GameObjectBuilder(string name, GameObject parent)
        {
            GameObject = new GameObject(name);
            if (parent != null)
            {
                GameObject.transform.SetParent(parent.transform, false);
            }
        }

        public T AddComponent<T>() where T : Component => GameObject.AddComponent<T>();

        public T AddComponent<T>(Action<T> setup) where T : Component
        {
            T component = GameObject.AddComponent<T>();
            setup(component);
            return component;
        }

        public void AddMeshRenderer(Mesh mesh, Material material)
        {
            GameObject.AddComponent<MeshFilter>().mesh = mesh;
            GameObject.AddComponent<MeshRenderer>().material = material;
        }
    }
}
