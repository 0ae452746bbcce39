/*
 * Switches between a damage layout and a no-damage layout depending on whether a LiftDamageData is
 * set. IsDamage treats two damages as the same when both are null or when their Ids match. Because
 * of that, SetDamage can be called every frame and only rebuilds when the damage actually changes.
 */
using I2.Loc;
using System.Security.Principal;
using TMPro;
using UnityEngine;

public class StatsLiftsLiftDamageWidget : UiMonoBehaviour
{
    [SerializeField] private GameObject m_DamageLayout;
    [SerializeField] private GameObject m_NoDamageLayout;

    public LiftDamageData Damage { get; private set; }

    /// <summary>
    /// Example: if the current damage has Id 4 and an argument has Id 4, the result is true even
    /// when they are different objects. If exactly one of the two is null, the result is false.
    /// </summary>
    public bool IsDamage(LiftDamageData a_damage)
	{
        if(a_damage == null && Damage == null)
		{
            return true;
		}
        if (a_damage == null || Damage == null)
        {
            return false;
        }
        if(a_damage.Id != Damage.Id)
		{
            return false;
		}
        return true;
    }

    public void Inflate(LiftDamageData a_damage = null)
    {
        // Inflate sets Damage unconditionally, including to null. SetDamage skips the update when
        // nothing changed.
        Damage = a_damage;
        base.Inflate();
    }

    protected override void Build()
    {
        base.Build();

        // Exactly one of the two layouts is active at a time.
        m_DamageLayout.SetActive(Damage != null);
        m_NoDamageLayout.SetActive(Damage == null);
    }

    public void SetDamage(LiftDamageData a_damage)
	{
        if(IsDamage(a_damage))
		{
            return;
        }
        Damage = a_damage;
        Build();
	}
}
