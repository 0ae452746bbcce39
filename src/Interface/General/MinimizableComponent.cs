/*
 * UI component that folds and unfolds a target RectTransform when clicked by toggling the target's
 * active state, and swaps an icon's sprite and rotation to match. Start applies isOpenDefault;
 * SetState and Toogle can also be called from code.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MinimizableComponent : MonoBehaviour, IPointerClickHandler
{
	[Serializable]
	private class MinimizableIcon
	{
		public Sprite icon;
		public Vector3 rotation = Vector3.zero;
	}
	#region Variables

	[SerializeField]
	private bool isOpenDefault = true;
	[SerializeField]
	private Image icon;
	[SerializeField]
	private RectTransform target;

	[SerializeField]
	private MinimizableIcon iconOpen;
	[SerializeField]
	private MinimizableIcon iconClosed;
	#endregion
	#region MonoBehaviour
	void Start () {
		SetState (isOpenDefault);
	}
	#endregion

	#region IPointerClickHandler
	public void OnPointerClick(PointerEventData eventData)
	{
		Toogle ();
	}
	#endregion

	#region Methods
	public void SetState(bool a_isUnfold)
	{
		if (target != null)
		{
			target.gameObject.SetActive (a_isUnfold);
			UpdateTarget ();
		}
	}

	public void Toogle()
	{
		if (target != null)
		{
			target.gameObject.SetActive (!target.gameObject.activeSelf);
			UpdateTarget ();
		}
	}

	/// <summary>
	/// Chooses the icon from the target's activeSelf rather than a stored flag. Only target is
	/// null-checked, so icon, iconOpen and iconClosed must all be assigned.
	/// </summary>
	private void UpdateTarget()
	{
		if (target.gameObject.activeSelf)
		{
			icon.sprite = iconOpen.icon;
			icon.transform.rotation = Quaternion.Euler (iconOpen.rotation);
		}
		else
		{
			icon.sprite = iconClosed.icon;
			icon.transform.rotation = Quaternion.Euler (iconClosed.rotation);
		}
	}
	#endregion
}
