/*
 * Base for reporting windows: Init runs once from Start, Show runs on every enable, and Hide runs
 * on every disable.
 */
using UnityEngine;

public class StatsWindow : MonoBehaviour
{
	protected void Start()
	{
		Init();
	}
	private void OnEnable()
	{
		Show();
	}
	private void OnDisable()
	{
		Hide();
	}

    protected virtual void Init()
    {
    }
    protected virtual void Show()
    {
    }

    protected virtual void Hide()
    {
    }
}
