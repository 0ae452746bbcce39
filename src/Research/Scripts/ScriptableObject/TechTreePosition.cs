/*
 * Fixed tech-tree offset whose Position is simply its serialized Value.
 */
using UnityEngine;

[CreateAssetMenu(
        menuName = "Snowtopia/Research/TechTree position",
        fileName = "TechTree - Position - {Name}")]
public class TechTreePosition : ATechTreePosition
{
    public int Value;

    public override int Position => Value;
}
