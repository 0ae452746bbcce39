// Base of the combiners handed out by InputManager: the action they read, so their sources can be refreshed on rebind
public abstract class InputCombiner
{
    internal EInputType m_type;

    protected InputCombiner(EInputType a_type)
    {
        m_type = a_type;
    }
}
