/*
 * Visitor simulation contracts: animation parameters and states that feed an animation graph,
 * toggleable visitor modules, node services linking entry and exit navigation nodes to an agent
 * system, and a pathfinding search mode deciding which services to take, their costs, heuristics
 * and when to stop exploring. The structs hold path sections, level-of-detail limits and named
 * float parameters.
 */
using System.Collections.Generic;

public interface IVisitorAnimationParamDefinition
{
    EVisitorAnimationParam GetId();
    /// <summary>
    /// Maps a raw parameter value to a normalized one for the animation graph.
    /// </summary>
    float GetValueNormalized(float a_value);
}

public interface IVisitorAnimationState : IUpdatable
{
    void InitAnimationGraphState(VisitorAnimationGraph graph);
    void UpdateAnimationGraphState(VisitorAnimationGraph graph);
}

public interface IVisitorModule
{
    void Enable();
    void Disable();
    void Init();
}

public interface IVisitorNodeService
{
    string Key { get; }

    bool Enabled();

    VisitorNodeServiceType Type { get; }
    NavigationNode EntryNode { get; }
    NavigationNode ExitNode { get; }

    IAgentSystem GetSystem();
}

public enum VisitorNodeServiceType
{
    None,
    LinkEntry,
    LinkExit,
    Service,
}

public interface PathfindSearchMode
{
    PathfindSearchType SearchType { get; }
    List<IVisitorNodeService> Goals { get; }

    void Start();
    bool CanTakeService(PathfindingSearchNode currentNode, IVisitorNodeService nextService);
    float GetCost(IVisitorNodeService service);
    bool StopExplorationAt(PathfindingSearchNode currentNode);
    float GetHeuristicCost(PathfindingSearchNode from, NavigationNode to);
}

public enum PathfindSearchType
{
    Exploration,
    UseGoal,
    MoveToGoal,
}

public struct PathfindingSection
{
    public NavigationNode From;
    public NavigationNode To;
    public IVisitorNodeService Service;
}

public struct VisualLodParameters
{
    public int MaxFullAgentCount;
    public float MaxDistanceForVirtual;
    public float MaxDistanceForFull;
}

public struct ParamEntry
{
    public string name;
    public float value;
}
