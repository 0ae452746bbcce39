/*
 * Tech-tree offset built from other position assets: Position adds up the Position of each
 * non-null entry, so values 1 and 4 give 5 and an empty array gives 0.
 */
using UnityEngine;

[CreateAssetMenu(
        menuName = "Snowtopia/Research/TechTree position combined",
        fileName = "TechTree - Position combined - {Name}")]
public class TechTreePositionCombined : ATechTreePosition
{
    public TechTreePosition[] Values = new TechTreePosition[] { };

    public override int Position
    {
        get
        {
            int result = 0;

            foreach (var position in Values)
            {
                if (position != null)
                {
                    result += position.Position;
                }
            }

            return result;
        }
    }
}
