using System;
using Sirenix.OdinInspector;

// An input action (QuickSave, ToggleHUD...): what the bindings bind, matched by guid across saves
[Serializable]
public class InputType
{
    public string name = "";
    [ReadOnly]
    public string guid = Guid.NewGuid().ToString();
    public EInputType id = EInputType.None;
    public EInpuOption options = EInpuOption.Build;

    public override string ToString()
    {
        return name;
    }
}
