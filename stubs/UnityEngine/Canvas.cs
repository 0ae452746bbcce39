// Stand-in for UnityEngine.Canvas and CanvasGroup (Unity engine): UI root and group state, nothing drawn.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public float scaleFactor { get; set; } = 1f;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
}
