/// <summary>
/// Aspect holding a game element's display name. Set replaces the name, and both ToString and the
/// implicit string conversion return the current Name; Editable is a separate flag with its own
/// setter.
/// </summary>
public class ElementName : IGameElementAspect
{
    public IGameElement Owner { get; set; }

    public string Name { get; private set; }
    public bool Editable { get; set; }

    public ElementName(string name, bool editable)
    {
        Name = name;
        Editable = false;
    }

    public void Set(string name)
    {
        Name = name;
    }

    public override string ToString()
    {
        return Name;
    }

    public static implicit operator string(ElementName name)
    {
        return name.Name;
    }
}
