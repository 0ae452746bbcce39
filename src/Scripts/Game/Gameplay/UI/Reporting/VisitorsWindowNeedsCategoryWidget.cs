/*
 * Titles one need category and recreates one need widget per given need, each tied to the same
 * profile controller. Inflate stores its arguments, and Build removes the old children before
 * creating new ones in the order of the needs array.
 */
using TMPro;
using UnityEngine;

public class VisitorsWindowNeedsCategoryWidget : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI m_TitleText;
	[SerializeField] private VisitorsWindowNeedWidget m_NeedModel;
	[SerializeField] private Transform m_NeedsRoot;

	public EVisitorNeed[] Needs { get; private set; }
	public DemoVisitorProfileController ProfileController { get; private set; }
	public string Category { get; private set; }	

	public void Inflate(string a_categoryKey, EVisitorNeed[] a_needs, DemoVisitorProfileController a_profileController)
	{
		Needs = a_needs;
		ProfileController = a_profileController;
		Category = a_categoryKey;
		Build();
	}

	private void Build()
	{
		m_TitleText.text = LocalizationUtils.GetTranslation(Category);

		// The loop walks backwards because DestroyImmediate shifts the indices of the remaining
		// children.
		for (int i = m_NeedsRoot.childCount - 1; i >= 0; i--)
		{
			DestroyImmediate(m_NeedsRoot.GetChild(i).gameObject);
		}

		for (int i = 0; i < Needs.Length; ++i)
		{
			VisitorsWindowNeedWidget w = Instantiate(m_NeedModel, m_NeedsRoot);
			w.Inflate(Needs[i], ProfileController);
		}
	}
}
