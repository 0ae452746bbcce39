using System.Collections.Generic;

// Registries of what the resort holds: each element adds itself when it is built or spawned and removes itself when it goes
public class ResortService
{
    public List<Visitor> Visitors = new List<Visitor>();
    public List<Slope> Slopes = new List<Slope>();
    public List<Lift> Lifts = new List<Lift>();
    public List<SnowgroomerWharehouseScript> SnowgroomerWharehouse = new List<SnowgroomerWharehouseScript>();
    public List<MechanicWorkshopScript> MechanicWorkshop = new List<MechanicWorkshopScript>();
    public List<ResearchLabScript> ResearchLab = new List<ResearchLabScript>();
}
