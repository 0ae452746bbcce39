using UnityEngine;

/// <summary>
/// Ring drawn on the terrain under the cursor of the slope tool; shown only on the frames a sub-tool asks for it
/// </summary>
public class SlopeConstructionCursorComponent : MonoBehaviour
{
    public enum Mode
    {
        Normal,
        Error,
        Confirmation,
    }

    public float Radius = 2f;
    public float Width = 0.4f;
    public float Height = 0.2f;

    [SerializeField]
    private MeshFilter m_MeshFilter;
    [SerializeField]
    private MeshRenderer m_MeshRenderer;
    [SerializeField]
    private Material m_NormalMaterial;
    [SerializeField]
    private Material m_ErrorMaterial;
    [SerializeField]
    private Material m_ConfirmationMaterial;

    private SlopeCursorBuilder m_builder;
    private bool m_visible;

    public void Show()
    {
        m_visible = true;
    }

    public void SetMode(Mode a_mode)
    {
        m_MeshRenderer.sharedMaterial = a_mode == Mode.Error ? m_ErrorMaterial : a_mode == Mode.Confirmation ? m_ConfirmationMaterial : m_NormalMaterial;
    }

    /// <summary>
    /// Rebuilds the ring at the cursor's place, or hides it when nobody showed it this frame
    /// </summary>
    public void Rebuild()
    {
        m_MeshRenderer.enabled = m_visible;

        if (m_visible)
        {
            if (m_builder == null)
            {
                m_builder = new SlopeCursorBuilder();
                m_MeshFilter.sharedMesh = m_builder.Mesh;
            }

            m_builder.Build(transform.position, Radius, Width, Height);
        }

        m_visible = false;
    }
}
