/*
 * Writes the application version into the attached text using m_Formula, e.g. version 1.2 becomes
 * "v.1.2".
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TextMeshProUGUI))]
public class VersionWidget : MonoBehaviour
{
    [SerializeField]
    private string m_Formula = "v.{0}";

    private void Start()
    {
        GetComponent<TextMeshProUGUI>().text = string.Format(m_Formula, Application.version);
    }
}
