/*
 * Holds the reaction parameters. A null argument falls back to defaults, so Parameters is never
 * null and Duration defaults to 2.
 */
using UnityEngine;

// Settings shared by the visitors' one-shot reactions.
public class VisitorEventAnimationSystem
{
    [System.Serializable]
    public class VisitorEventAnimationParameters
    {
        [Tooltip("How long a reaction plays, in simulation seconds")]
        public float Duration = 2f;
    }

    public VisitorEventAnimationParameters Parameters { get; private set; }

    public VisitorEventAnimationSystem(VisitorEventAnimationParameters parameters)
    {
        Parameters = parameters ?? new VisitorEventAnimationParameters();
    }
}
