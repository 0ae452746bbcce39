/*
 * A badge showing an icon in a locked or unlocked style, with an optional tooltip. Inflate sets
 * the tooltip and icon and always starts in the locked state. SetUnlockState shows the filled
 * background when unlocked and the stroke background when locked, and tints the icon with the
 * matching color. The two Button methods let either state be previewed from the inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using ModelShark;

public class StatsVisitorsUnlockWidget : MonoBehaviour
{
	[SerializeField] private Image filledBackgroundImage;
	[SerializeField] private Image strokeBackgroundImage;

	[SerializeField] private Color lockBackgroundColor = Color.white;
 	[SerializeField] private Color lockIconColor = Color.white;
	[SerializeField] private Color unlockBackgroundColor = Color.white;
	[SerializeField] private Color unlockIconColor = Color.white;

	[SerializeField] private Image iconImage;

	[SerializeField] private TooltipTrigger m_Tooltip;

	public void Inflate(Sprite a_icon, string a_tooltip)
	{
		SetTooltip(a_tooltip);
		// With a null sprite the icon object is hidden, leaving only the background.
		iconImage.gameObject.SetActive(a_icon != null);
		iconImage.sprite = a_icon;
		SetUnlockState(false);
	}

	public void SetUnlockState(bool a_isUnlocked)
	{
		filledBackgroundImage.gameObject.SetActive(a_isUnlocked);
		filledBackgroundImage.color = unlockBackgroundColor;
		strokeBackgroundImage.gameObject.SetActive(!a_isUnlocked);
		strokeBackgroundImage.color = lockBackgroundColor;
		iconImage.color = a_isUnlocked ? unlockIconColor : lockIconColor;
	}

	public void SetTooltip(string a_tooltip)
	{
		// A null or empty text disables the tooltip trigger, but the text is still passed to it.
		m_Tooltip.enabled = !string.IsNullOrEmpty(a_tooltip);
		m_Tooltip.SetText("BodyText", a_tooltip);
	}

	[Button]
	private void SetLock()
	{
		SetUnlockState(false);
	}

	[Button]
	private void SetUnlock()
	{
		SetUnlockState(true);
	}
}
