/*
 * A choice pop-in that also shows the binding name passed to Inflate, run through
 * LocalizationUtils.GetTranslation as a key.
 */
using I2.Loc;
using TMPro;
using UnityEngine;

public class BindKeyPopAlreadyUsedInController : ChoicePopInController
{
    [SerializeField]
    private TextMeshProUGUI m_bindingName;

    public void Inflate(System.Action<int> a_onChoiceChoosen, string a_bindingName)
    {
        base.Inflate(a_onChoiceChoosen);
        m_bindingName.text = LocalizationUtils.GetTranslation(a_bindingName);
    }
}
