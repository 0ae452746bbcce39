// Stand-in for the UnityEngine.UI graphics (Unity UI): Graphic, MaskableGraphic, Image, RawImage and Text keep
// the state the game sets and reads back; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private Material m_Material;

        public virtual Color color
        {
            get => m_Color;
            set => m_Color = value;
        }

        /// <summary>
        /// This gives null when no material is set, unlike Unity, which then returns the graphic's
        /// default material.
        /// </summary>
        public virtual Material material
        {
            get => m_Material;
            set => m_Material = value;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Type m_Type;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }

        public Type type
        {
            get => m_Type;
            set => m_Type = value;
        }

        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Mathf.Clamp01(value);
        }
    }

    public class RawImage : MaskableGraphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";
        [SerializeField] private int m_FontSize = 14;

        public virtual string text
        {
            get => m_Text;
            set => m_Text = value ?? "";
        }

        public int fontSize
        {
            get => m_FontSize;
            set => m_FontSize = value;
        }
    }
}
