// Stand-in for UnityEngine.RectOffset (Unity engine): the padding of UI layout groups.
using System;

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        public int top;
        public int bottom;
    }
}
