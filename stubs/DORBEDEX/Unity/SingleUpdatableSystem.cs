// Stand-in for DORBEDEX's updatable state machine (studio framework): one IUpdatable runs at a time; starting
// another ends the current one. Callers import no DORBEDEX namespace, so these live in the global namespace.
public interface IUpdatable
{
    void Start();
    void Update();
    void End();
}

public class SingleUpdatableSystem<T> where T : class, IUpdatable
{
    public T Updatable { get; private set; }

    public void StartUpdatable(T updatable)
    {
        EndCurrent();
        Updatable = updatable;
        Updatable?.Start();
    }

    public void Update()
    {
        Updatable?.Update();
    }

    public void EndCurrent()
    {
        T current = Updatable;
        Updatable = null;
        current?.End();
    }
}

public class SingleUpdatableSystem : SingleUpdatableSystem<IUpdatable>
{
}
