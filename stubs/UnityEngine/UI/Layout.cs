// Stand-in for the UnityEngine.UI layout components (Unity UI): layout groups and layout elements keep their
// settings; no layout is computed since nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Layout settings are kept as fields, and none of them moves or sizes anything.
    /// </summary>
    public interface ILayoutController
    {
        void SetLayoutHorizontal();

        void SetLayoutVertical();
    }

    public interface ILayoutGroup : ILayoutController
    {
    }

    public abstract class LayoutGroup : UIBehaviour, ILayoutGroup
    {
        [SerializeField] private RectOffset m_Padding = new RectOffset();

        public RectOffset padding
        {
            get => m_Padding;
            set => m_Padding = value;
        }

        /// <summary>
        /// Empty here, so no group places its children; on Unity's LayoutGroup both passes are
        /// abstract, and HorizontalLayoutGroup implements them to arrange its children.
        /// </summary>
        public virtual void SetLayoutHorizontal()
        {
        }

        public virtual void SetLayoutVertical()
        {
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] private float m_Spacing;
        [SerializeField] private bool m_ChildForceExpandWidth = true;
        [SerializeField] private bool m_ChildForceExpandHeight = true;
        [SerializeField] private bool m_ChildControlWidth = true;
        [SerializeField] private bool m_ChildControlHeight = true;

        public float spacing
        {
            get => m_Spacing;
            set => m_Spacing = value;
        }

        public bool childForceExpandWidth
        {
            get => m_ChildForceExpandWidth;
            set => m_ChildForceExpandWidth = value;
        }

        public bool childForceExpandHeight
        {
            get => m_ChildForceExpandHeight;
            set => m_ChildForceExpandHeight = value;
        }

        public bool childControlWidth
        {
            get => m_ChildControlWidth;
            set => m_ChildControlWidth = value;
        }

        public bool childControlHeight
        {
            get => m_ChildControlHeight;
            set => m_ChildControlHeight = value;
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class LayoutElement : UIBehaviour
    {
        [SerializeField] private bool m_IgnoreLayout;
        [SerializeField] private float m_MinWidth = -1f;
        [SerializeField] private float m_MinHeight = -1f;
        [SerializeField] private float m_PreferredWidth = -1f;
        [SerializeField] private float m_PreferredHeight = -1f;

        public bool ignoreLayout
        {
            get => m_IgnoreLayout;
            set => m_IgnoreLayout = value;
        }

        public float minWidth
        {
            get => m_MinWidth;
            set => m_MinWidth = value;
        }

        public float minHeight
        {
            get => m_MinHeight;
            set => m_MinHeight = value;
        }

        public float preferredWidth
        {
            get => m_PreferredWidth;
            set => m_PreferredWidth = value;
        }

        public float preferredHeight
        {
            get => m_PreferredHeight;
            set => m_PreferredHeight = value;
        }
    }
}
