/*
 * Editor-creatable system view asset named Simulation that draws no gizmos.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Snowtopia/Views/Simulation")]
public class SimulationView : BaseSystemView
{
    public override string GetName() { return "Simulation"; }

    public override void OnDrawGizmos()
    {
    }
}
