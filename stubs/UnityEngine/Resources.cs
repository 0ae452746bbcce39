// Stand-in for UnityEngine.Resources and TextAsset (Unity engine): assets loaded from JSON/text files under PlayerHost.ResourcesRoot.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) => JsonAssets.Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance) => JsonAssets.Load(path, systemTypeInstance);
        public static T Load<T>(string path) where T : Object => (T)JsonAssets.Load(path, typeof(T));
        public static Object[] LoadAll(string path) => JsonAssets.LoadAll(path, typeof(Object)).ToArray();
        public static Object[] LoadAll(string path, Type systemTypeInstance) => JsonAssets.LoadAll(path, systemTypeInstance).ToArray();

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> result = new List<T>();
            foreach (Object o in JsonAssets.LoadAll(path, typeof(T)))
            {
                result.Add((T)o);
            }
            return result.ToArray();
        }

        public static void UnloadAsset(Object assetToUnload) { }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }

    public class TextAsset : Object
    {
        readonly string m_text;

        public TextAsset() : this("") { }
        public TextAsset(string text) { m_text = text; }

        public string text => m_text;
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(m_text);
        public override string ToString() => m_text;
    }
}
