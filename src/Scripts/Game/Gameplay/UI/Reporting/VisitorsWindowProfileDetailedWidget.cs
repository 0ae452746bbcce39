/*
 * A detailed panel for the selected visitor profile, showing its thumbnail, name and catchphrase,
 * with the profile's needs grouped into category widgets. Inflate finds the controller for the
 * profile. Build switches between the profile-selected and no-selection layouts and returns early
 * on a null profile. Needs are read from the profile's flags, sorted by category order, grouped by
 * category key, and then turned into one category widget per key.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class VisitorsWindowProfileDetailedWidget : MonoBehaviour
{
	[Header("General")]
	[SerializeField] private Image m_ThumbnailImage;
	[SerializeField] private TextMeshProUGUI m_NameText;
	[SerializeField] private TextMeshProUGUI m_CatchphraseText;

	[Header("Needs")]
	[SerializeField] private VisitorsWindowNeedsCategoryWidget m_NeedCategoryModel;
	[SerializeField] private Transform m_NeedCategoriesRoot;

	[Header("Layout")]
	[SerializeField] private GameObject m_LayoutProfileSelected;
	[SerializeField] private GameObject m_LayoutNoProfileSelected;

	public VisitorProfile Profile { get; private set; }
	public DemoVisitorProfileController ProfileController { get; private set; }	

	public void Inflate(VisitorProfile a_profile)
	{
		Profile = a_profile;
		// When no controller has this profile, this stays null and is passed on to the need
		// widgets as it is.
		ProfileController = Game.DemoGameplayControler.ProfilControllers.Find(x => x.Profile == Profile);
		Build();
	}

	private void Build()
	{
		m_LayoutProfileSelected.SetActive(Profile != null);
		m_LayoutNoProfileSelected.SetActive(Profile == null);

		if (Profile == null)
		{
			return;
		}
		m_ThumbnailImage.sprite = Profile.Thumbnail;
		m_NameText.text = Profile.NameLocalized;
		m_CatchphraseText.text = Profile.DescriptionLocalized;

		Dictionary<string, List<EVisitorNeed>> needsByCategory = new Dictionary<string, List<EVisitorNeed>>();

		List<EVisitorNeed> needs = VisitorNeedsUtils.GetNeedsListFromFlags(Profile.Needs);
		// Sorting before grouping puts each category's needs into its list in category order.
		// OrderBy is stable, so needs with equal order keep their flag-list order.
		needs = needs.OrderBy(x => VisitorNeedsUtils.GetNeedCategoryOrder(x)).ToList();

		foreach (EVisitorNeed need in needs)
		{
			string categoryKey = VisitorNeedsUtils.GetNeedCategoryKey(need);
			if (!needsByCategory.ContainsKey(categoryKey))
			{
				needsByCategory.Add(categoryKey, new List<EVisitorNeed>());
			}
			needsByCategory[categoryKey].Add(need);
		}

		// This clearing runs only for a non-null profile. A null profile leaves the existing
		// category children in place.
		for (int i = m_NeedCategoriesRoot.childCount - 1; i >= 0; i--)
		{
			DestroyImmediate(m_NeedCategoriesRoot.GetChild(i).gameObject);
		}

		foreach (string categoryKey in needsByCategory.Keys)
		{
			VisitorsWindowNeedsCategoryWidget categoryWidget = GameObject.Instantiate(m_NeedCategoryModel, m_NeedCategoriesRoot);
			categoryWidget.Inflate(categoryKey, needsByCategory[categoryKey].ToArray(), ProfileController);
		}
	}
}
