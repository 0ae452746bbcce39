// Stand-in for UnityEngine.Canvas and UnityEngine.CanvasGroup (Unity UI module): canvas root and group state.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_BlocksRaycasts = true;
        [SerializeField] private bool m_IgnoreParentGroups;

        public float alpha
        {
            get => m_Alpha;
            set => m_Alpha = Mathf.Clamp01(value);
        }

        public bool interactable
        {
            get => m_Interactable;
            set => m_Interactable = value;
        }

        public bool blocksRaycasts
        {
            get => m_BlocksRaycasts;
            set => m_BlocksRaycasts = value;
        }

        public bool ignoreParentGroups
        {
            get => m_IgnoreParentGroups;
            set => m_IgnoreParentGroups = value;
        }
    }
}
