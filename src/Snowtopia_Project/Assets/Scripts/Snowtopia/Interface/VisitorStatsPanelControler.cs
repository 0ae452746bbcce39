using TMPro;
using UnityEngine;

// The HUD panel of the resort's visitors: how many are in the resort and their average satisfaction. It is the
// interface's visitor stats panel while it exists.
public class VisitorStatsPanelControler : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI m_VisitorsCountText;
    [SerializeField] private TextMeshProUGUI m_SatisfactionText;

    private void Awake()
    {
        Interface.VisitorStartsPanel = this;
    }

    private void OnDestroy()
    {
        if (Interface.VisitorStartsPanel == this)
        {
            Interface.VisitorStartsPanel = null;
        }
    }

    private void Update()
    {
        if (Game.ResortService == null || Game.DemoGameplayControler == null)
        {
            return;
        }
        m_VisitorsCountText.text = string.Format("{0:0}", Game.ResortService.Visitors.Count);
        m_SatisfactionText.text = string.Format("{0:0}%", Game.DemoGameplayControler.AverageSatisfaction);
    }
}
