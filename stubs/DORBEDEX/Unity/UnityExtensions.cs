// Stand-in for DORBEDEX.Unity's Transform extensions (studio framework): hierarchy searches.
using System.Collections.Generic;
using UnityEngine;

namespace DORBEDEX.Unity
{
    public static class TransformExtensions
    {
        // Every descendant's GameObject, depth first (the transform itself excluded).
        public static IEnumerable<GameObject> GetChildrenRecursive(this Transform transform)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                yield return child.gameObject;
                foreach (GameObject descendant in child.GetChildrenRecursive())
                {
                    yield return descendant;
                }
            }
        }

        // The first descendant with that name, depth first, or null.
        public static GameObject FindRecursive(this Transform transform, string name)
        {
            foreach (GameObject child in transform.GetChildrenRecursive())
            {
                if (child.name == name)
                {
                    return child;
                }
            }
            return null;
        }

        public static T[] GetComponentsInSelfAndChildren<T>(this Transform transform)
        {
            return transform.GetComponentsInChildren<T>(true);
        }

        public static void GetComponentsInSelfAndChildren<T>(this Transform transform, List<T> result)
        {
            result.Clear();
            result.AddRange(transform.GetComponentsInChildren<T>(true));
        }
    }
}
