using System.Collections.Generic;

// The moods a visitor is in (impatient in a waiting line, wounded or almost dead after a fall), started and stopped
// by the gameplay and healing rules; the shown one is picked by the mood system's priorities.
public class VisitorMoodController
{
    public enum EVisitorMood
    {
        Impatient,
        AlmostDead,
        Wounded,
    }

    private List<EVisitorMood> m_moods = new List<EVisitorMood>();

    public Visitor Visitor { get; private set; }
    public IReadOnlyList<EVisitorMood> Moods => m_moods;
    public EVisitorMood? CurrentMood => Game.VisitorMoodSystem.GetShownMood(m_moods);

    public VisitorMoodController(Visitor a_visitor)
    {
        Visitor = a_visitor;
    }

    public bool HasMood(EVisitorMood a_mood)
    {
        return m_moods.Contains(a_mood);
    }

    public void StartMood(EVisitorMood a_mood)
    {
        if (!m_moods.Contains(a_mood))
            m_moods.Add(a_mood);
    }

    public void StopMood(EVisitorMood a_mood)
    {
        m_moods.Remove(a_mood);
    }
}
