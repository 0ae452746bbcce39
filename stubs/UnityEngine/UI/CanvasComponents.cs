// Stand-in for UnityEngine.UI.CanvasScaler and GraphicRaycaster (Unity UI): components that UI views carry; they
// keep their settings (no scaling or raycasting is computed).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] private Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
    }

    public class GraphicRaycaster : UIBehaviour
    {
    }
}
