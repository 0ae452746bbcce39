// Stand-in for DORBEDEX.Unity.UnityUIHelper (studio framework): set a UI control's value without firing its callbacks.
using UnityEngine.UI;

namespace DORBEDEX.Unity
{
    public static class UnityUIHelper
    {
        public static void SetSelectedIndex(Dropdown dropdown, int index)
        {
            dropdown.SetValueWithoutNotify(index);
        }

        public static void SetValue(Toggle toggle, bool value)
        {
            toggle.SetIsOnWithoutNotify(value);
        }

        public static void SetValue(Slider slider, float value)
        {
            slider.SetValueWithoutNotify(value);
        }
    }
}
