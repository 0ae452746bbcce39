/*
 * Rebuilds the specialities row on Awake by destroying existing children and adding one speciality
 * widget per research age.
 */
using UnityEngine;

public class ResearchesDisplaySpecialitiesWidget : MonoBehaviour
{
    [SerializeField] private Transform m_DisplaySpecialitiesRoot;
    [SerializeField] private ResearchesDisplaySpecialityWidget m_DisplaySpecialitieModel;

    #region Monobehaviour
    void Awake()
    {
        Build();
    }

    void Start()
    {
    }

    void OnDestroy()
    {
    } 
    #endregion

    #region Widgets management
    private void Build()
    {
        for (int i = m_DisplaySpecialitiesRoot.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(m_DisplaySpecialitiesRoot.GetChild(i).gameObject);
        }

        foreach (var age in Game.Data.ResearchesData.Ages)
        {
            // Ages with zero or negative cost, or with no speciality of that age, get no widget.
            if (age.Cost <= 0 || Game.Data.ResearchesData.Specialities.FindAll(x => x.Age == age.Age).Count <= 0)
            {
                continue;
            }
            var displaySpecialityWidget = Instantiate(m_DisplaySpecialitieModel, m_DisplaySpecialitiesRoot);
            displaySpecialityWidget.Inflate(age);
        }
    } 
    #endregion
}
