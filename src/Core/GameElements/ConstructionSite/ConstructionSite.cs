/*
 * Tracks construction progress for one building site. Advance accumulates time and caps it at the
 * total, and ProgressRatio and Complete are read from the two times.
 */
using System;

public class ConstructionSiteAspect : IGameElementAspect
{
    public int Priority;
    public float ConstructionTime => m_totalConstructionTime;
    public float ProgressRatio => DORBEDEX.Unit.Clamp01(m_currentConstructionTime / m_totalConstructionTime);
    public bool Complete => m_currentConstructionTime >= m_totalConstructionTime;

    private float m_currentConstructionTime;
    private float m_totalConstructionTime;

    public IGameElement Owner { get; set; }
    public Guid Guid { get; set; }

    public ConstructionSiteAspect(float constructionTime, int a_priority = int.MinValue)
    {
        Guid = Guid.NewGuid();

        m_totalConstructionTime = constructionTime;
        // The priority is resolved through the game's building data, using int.MinValue when the
        // caller passes none, and only its integer value is kept.
        Priority = Game.Data.BuildingsData.GetPriority(a_priority).Value;
    }

    public void Advance(float time)
    {
        m_currentConstructionTime += time;
        // Example: with a total of 10, Advance(4) gives a ratio of 0.4. A further Advance(8)
        // reaches 12, which is capped to 10, so Complete turns true.
        if (m_currentConstructionTime > m_totalConstructionTime)
            m_currentConstructionTime = m_totalConstructionTime;
    }
}
