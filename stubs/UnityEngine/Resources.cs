// Stand-in for UnityEngine.Resources and TextAsset (Unity engine): assets loaded from JSON/text files under PlayerHost.ResourcesRoot.
using System;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) => JsonAssets.Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance) => JsonAssets.Load(path, systemTypeInstance);
        public static T Load<T>(string path) where T : Object => (T)JsonAssets.Load(path, typeof(T));
    }

    public class TextAsset : Object
    {
        readonly string m_text;

        public TextAsset() : this("") { }
        public TextAsset(string text) { m_text = text; }

        public string text => m_text;
        public override string ToString() => m_text;
    }
}
