using UnityEngine;

/// <summary>
/// Tooltip of a building toolbar panel: shows the element the pointer is over
/// </summary>
public abstract class BuildingToolbarTooltipWidget<T> : MonoBehaviour where T : BuildingToolbarElementWidget
{
    public T Target { get; private set; }

    public void Inflate()
    {
        Target = null;
        gameObject.SetActive(false);
    }

    public void RegisterElement(T a_element)
    {
        Target = a_element;
        Build();
        gameObject.SetActive(Target != null);
    }

    public void UnregisterElement(T a_element)
    {
        if (Target != a_element)
        {
            return;
        }

        Target = null;
        gameObject.SetActive(false);
    }

    protected virtual void Build()
    {
    }
}
