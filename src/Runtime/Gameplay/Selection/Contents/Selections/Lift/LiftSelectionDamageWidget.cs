/*
 * Shows the selected lift's current damage (title, description, slowness and time left to repair)
 * and hides its container when there is none. Inflate clears the shown damage. Update then polls
 * the lift each frame, switching the display whenever the damage reference changes and refreshing
 * the remaining time while a damage is shown. The texts are rebuilt whenever the localization
 * language changes.
 */
using TMPro;
using Sirenix.OdinInspector;
using UnityEngine;
using I2.Loc;

public class LiftSelectionDamageWidget : SerializedMonoBehaviour
{
    [Header("References")]
    [SerializeField]
    private GameObject m_Container;
    [SerializeField]
    private TextMeshProUGUI m_TitleText;
    [SerializeField]
    private TextMeshProUGUI m_DescriptionText;
    [SerializeField]
    private TextMeshProUGUI m_SlownessText;
    [SerializeField]
    private SelectionGaugeWidget m_DurationText;

    private bool m_isInit = false;

    internal Lift Lift {get; private set;}
    internal LiftDamageData Damage {get; private set;}

    public void Inflate (Lift a_lift)
    {
        Lift = a_lift;
        
        Damage = null;

        // Subscribes only once per widget even though Inflate runs on every panel Build. OnDestroy
        // removes the handler under the same flag.
        if (!m_isInit)
        {
            m_isInit = true;
            
            LocalizationManager.OnLocalizeEvent += Build;
        }

        SetCurrentDamage (Damage);
    }

    void Update()
    {
        if (Lift.GameplayData.CurrentDamage != Damage)
        {
            SetCurrentDamage (Lift.GameplayData.CurrentDamage);
        }

        if (Damage != null)
        {
            SetCurrentDuration (Lift.GameplayData.RemainingTimeEndDamage);
        }
    }

    private void OnDestroy()
    {
        if (m_isInit)
        {
            LocalizationManager.OnLocalizeEvent -= Build;
        }
    }

    
    private void SetCurrentDamage (LiftDamageData a_damage)
    {
        Damage = a_damage;
        m_Container.SetActive (Damage != null);

        Build();
    }

    private void Build ()
    {
        if (Damage == null)
        {
            return;
        }

        m_TitleText.text = Damage.TitleLocalized;
        m_DescriptionText.text = Damage.DescriptionLocalized;
        m_SlownessText.text = $"{Damage.Slowness:0}" + LocalizationUtils.GetTranslation("COMMON_UNIT_PERCENT");

        
        
        // The gauge runs from 0 to the full repair hours. The first duration shown is the full
        // time, until Update replaces it with the remaining time.
        m_DurationText.Inflate (false, 0, Damage.ReparationHours);

        SetCurrentDuration (Damage.ReparationHours);
    }

    private void SetCurrentDuration (float a_duration)
    {
        // Example: 2.75 gives hour 2 and minutes 45 and is shown as 2 hours. 0.5 gives hour 0 and
        // minutes 30 and is shown as 30 minutes.
        int hour = Mathf.FloorToInt (a_duration);

        int minutes = (int) ((a_duration - hour)*60f);

        if(hour < 1)
        {
            if (minutes < 0)
            {
                minutes = 0;
            }

            m_DurationText.SetTextValue( $"{minutes:0} " + LocalizationUtils.GetTranslation("COMMON_UNIT_MINUTS"));
        }
        else
        {
            m_DurationText.SetTextValue( $"{hour:0}" + LocalizationUtils.GetTranslation("COMMON_UNIT_HOUR"));
        }

        // The gauge receives whole hours only, so 2.75 fills it to 2.
        m_DurationText.UpdateValue(hour);
    }
}
