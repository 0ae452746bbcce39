// Stand-in for the DORBEDEX framework's debug contexts (studio code, absent): a log and debug renderers per name;
// debug drawing is a no-op.
using UnityEngine;

namespace DORBEDEX.Unity
{
    public interface IDebugContextProvider
    {
        IDebugContext Get(string name);
    }

    public interface IDebugContext
    {
        string Name { get; }
        ILog Log { get; }
        MeshBuilder Renderer { get; }
        DebugTextRenderer TextRenderer { get; }
    }

    public interface IDebugContextWithProvider : IDebugContext
    {
        IDebugContext this[string name] { get; }
    }

    public class DebugContext : IDebugContext
    {
        public string Name { get; }
        public ILog Log { get; }
        public MeshBuilder Renderer { get; } = new MeshBuilder();
        public DebugTextRenderer TextRenderer { get; } = new DebugTextRenderer();

        public DebugContext(string name)
        {
            Name = name;
            Log = new ConsoleLog(name);
        }
    }

    public class DebugContextWithProvider : IDebugContextWithProvider
    {
        private readonly IDebugContext m_context;
        private readonly IDebugContextProvider m_provider;

        public DebugContextWithProvider(IDebugContext context, IDebugContextProvider provider)
        {
            m_context = context;
            m_provider = provider;
        }

        public IDebugContext this[string name] => m_provider.Get(name);
        public string Name => m_context.Name;
        public ILog Log => m_context.Log;
        public MeshBuilder Renderer => m_context.Renderer;
        public DebugTextRenderer TextRenderer => m_context.TextRenderer;
    }

    // Debug text in the world: drawn by nothing here.
    public class DebugTextRenderer
    {
        public void Text(Vector3 position, string text, Color color, float size)
        {
        }
    }

    public static class SingletonObject<T> where T : new()
    {
        private static T s_instance;

        public static T Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new T();
                }
                return s_instance;
            }
        }
    }
}
