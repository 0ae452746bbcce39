// Stand-in for the DORBEDEX framework's debug manager (studio code, absent): the named debug contexts.
using System.Collections.Generic;

namespace DORBEDEX.Unity.Framework
{
    public class DebugManager : IDebugContextProvider
    {
        private readonly Dictionary<string, IDebugContext> m_contexts = new Dictionary<string, IDebugContext>();

        public static DebugManager Instance => SingletonObject<DebugManager>.Instance;

        public void Initialise()
        {
            m_contexts.Clear();
        }

        public IDebugContext Get(string name)
        {
            if (!m_contexts.TryGetValue(name, out IDebugContext context))
            {
                context = new DebugContext(name);
                m_contexts.Add(name, context);
            }
            return context;
        }

        public void Update()
        {
        }

        public void DrawGizmos()
        {
        }

        public void End()
        {
            m_contexts.Clear();
        }
    }
}
