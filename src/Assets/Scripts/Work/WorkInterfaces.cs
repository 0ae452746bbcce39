/*
 * Work contracts: slot owners hold slots, each slot holds one worker and raises an event when it
 * changes, and a pool creates, hands out and removes workers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public interface ITaskMove
{
    Vector3 Position { get; set; }
    float MaxAutonomy { get; }
    float Autonomy { get; set; }
    float Speed { get; }
}

public interface ITaskWork
{
    float EfficiencyRatio { get; }
}

public interface ITaskResearch : ITaskWork
{
    void StopResearch();
}

public interface IWorkSlot
{
    event Action<IWorkSlot, IWorker> OnWorkerChanged;

    IWorkSlotOwner Owner { get; }
    IWorker Worker { get; }

    void SetWorker(IWorker worker);
    void Clear();
}

public interface IWorkSlotOwner : IGameElementAspect
{
    event Action OnWorkerChanged;

    List<IWorkSlot> Slots { get; }
}

public interface IWorker
{
    /// <summary>
    /// Settable from the worker side, so worker and slot each reference the other.
    /// </summary>
    IWorkSlot Slot { get; set; }
}

public interface IWorkerPool
{
    List<IWorker> Workers { get; }

    IWorker CreateWorker();
    IWorker GetFreeWorker();
    void RemoveWorker(IWorker a_worker);

    int WorkersCount { get; }
}
