/*
 * Serializable inspector data holding five ConstraintValues records, for elevation too high or too
 * low, positive or negative slope and tower distance. Each record has MinBest, MaxBest, an
 * admissible distance and a cost factor, and nothing in this file reads them.
 */
using System;
using Sirenix.OdinInspector;


[Serializable]
public class ConstraintValues
{
    public float MinBest;
    public float MaxBest;
    public float AdmissibleDistance;
    public float CostFactor;
}

[Serializable]
public class LiftConstructionConstraints
{
    [TitleGroup("Elevation")]
    public ConstraintValues ElevationTooHighConstraint;
    [TitleGroup("Elevation")]
    public ConstraintValues ElevationTooLowConstraint;
    
    [TitleGroup("Slope")]
    public ConstraintValues PositiveSlopeConstraint;
    [TitleGroup("Slope")]
    public ConstraintValues NegativeSlopeConstraint;
    
    [TitleGroup("Towers")]
    public ConstraintValues TowerDistanceConstraint;
}
