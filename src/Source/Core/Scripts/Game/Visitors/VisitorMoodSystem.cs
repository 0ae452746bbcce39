/*
 * The shown mood is the first entry of the priority list that the visitor has, so a mood absent
 * from the list is never shown.
 */
using System.Collections.Generic;
using UnityEngine;

// Settings shared by the visitors' moods: which mood a visitor shows when it has several.
public class VisitorMoodSystem
{
    [System.Serializable]
    public class VisitorMoodParameters
    {
        [Tooltip("Moods by importance, the first one a visitor has is the one shown")]
        public List<VisitorMoodController.EVisitorMood> Priorities = new List<VisitorMoodController.EVisitorMood>
        {
            VisitorMoodController.EVisitorMood.AlmostDead,
            VisitorMoodController.EVisitorMood.Wounded,
            VisitorMoodController.EVisitorMood.Impatient,
        };
    }

    public VisitorMoodParameters Parameters { get; private set; }

    public VisitorMoodSystem(VisitorMoodParameters parameters)
    {
        // A null parameter set falls back to the default order: almost dead, then wounded, then
        // impatient.
        Parameters = parameters ?? new VisitorMoodParameters();
    }

    public VisitorMoodController.EVisitorMood? GetShownMood(ICollection<VisitorMoodController.EVisitorMood> moods)
    {
        // Moods {Impatient, Wounded} with the default priorities return Wounded at the second
        // check. No match, or an empty set, gives null.
        foreach (VisitorMoodController.EVisitorMood mood in Parameters.Priorities)
        {
            if (moods.Contains(mood))
                return mood;
        }

        return null;
    }
}
