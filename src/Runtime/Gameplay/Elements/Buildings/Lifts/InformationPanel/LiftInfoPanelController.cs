/*
 * Shows a lift's waiting count on both faces of a sign and tints its mesh from Empty through
 * Medium to Full as the count grows. Setting Count refreshes the text and color only when the
 * value actually changes.
 */
using TMPro;
using Sirenix.OdinInspector;
using UnityEngine;

public class LiftInfoPanelController : SignWidget
{
    [TitleGroup("State")]
    private int m_count;

    [TitleGroup("State")]
    public bool Visible { get; set; }
   
    [TitleGroup("Parameters")]
    public float ScaleTime = 1.0f;

    private float m_scale = 0.0f;

    [TitleGroup("Internal References")]
    public GameObject ScaleRoot;
    [TitleGroup("Internal References")]
    public TextMeshProUGUI WaitingCountTextRecto;
    [TitleGroup("Internal References")]
    public TextMeshProUGUI WaitingCountTextVerso;
    [TitleGroup("Internal References")]
    public MeshRenderer MeshRenderer;
    [TitleGroup("Colors")]
    public Color Empty;
    public Color Medium;
    public Color Full;



    public int Count
    {
        get => m_count;
        set => SetCount(value);
    }
    
    

    void Start()
    {
        // Seeding -1 makes SetCount(0) differ from the stored value, so the first text and color
        // are always applied.
        m_count = -1;
        SetCount(0);
    }

    private void SetCount (int value)
    {
        if (m_count != value)
        {
            m_count = value;

            // Counts of 100 or more are shown as 99+.
            var textCount = (m_count < 100) ? m_count.ToString() : "99+";
                
            WaitingCountTextRecto.text = textCount;
            WaitingCountTextVerso.text = textCount;

            Color color = Color.white;
            

            // The ratio reaches 1 at a count of 50. For example, 10 gives 0.2 and blends Empty
            // toward Medium, while 30 gives 0.6 and blends Medium toward Full.
            float max = 100.0f / 2.0f;

            float ratio = m_count / max;

            if ( ratio < 0.5f)
            {
                color = Color.Lerp(Empty, Medium, DORBEDEX.Unit.MapFromClamped(0f, 0.5f, ratio));
            }
            else
            {
                color = Color.Lerp (Medium, Full, DORBEDEX.Unit.MapFromClamped(0.5f, 1f, ratio));
            }



            // Reading Renderer.material gives this renderer its own material instance, so other
            // signs keep their own color.
            MeshRenderer.material.color = color;
        }
    }

    public void Update()
    {
        
    }
}
