/*
 * Arranges a toolbar's element widgets into horizontal lines grouped by category, then sizes the
 * lines container once layout has settled. AddElement stores an element, rebuilds the whole layout
 * and routes the element's hover and click callbacks to the tooltip supplied by the subclass.
 * Build tears down every line under m_LinesRoot and lays the elements out again in category order,
 * with a separator between categories. It ends by setting m_RecomputedHeightStatus to Asked.
 * Update sees that flag and starts a coroutine that copies the first line's height into
 * m_LinesLayoutElement at the end of the frame.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public abstract class BuildingToolbarWidget<T> : AToolbarPanel where T : BuildingToolbarElementWidget
{
	/// <summary>
	/// Height recompute state: Build sets Asked, Update moves it to InProgress while the coroutine
	/// runs, and SetHeight returns it to None.
	/// </summary>
	enum EComputeStatus
    {
		None = -1,
		Asked,
		InProgress,
    }

    #region fields

    [SerializeField] private int m_MaxElementPerLine = 10;
	[SerializeField] LayoutElement m_LinesLayoutElement;
	[SerializeField] Transform m_LinesRoot;
    [SerializeField] GameObject m_SeperatorModel;


    private List<HorizontalLayoutGroup> m_Lines = new List<HorizontalLayoutGroup>();

	protected List<T> m_Elements = new List<T>();

	private EComputeStatus m_RecomputedHeightStatus = EComputeStatus.None;
    #endregion

    /// <summary>
    /// Each concrete toolbar returns its own serialized tooltip here; Inflate and the hover
    /// handlers rely on it being assigned.
    /// </summary>
    protected abstract BuildingToolbarTooltipWidget<T> m_TooltipWidget
    {
        get;
    }

    #region ToolBar
    public override void Inflate()
    {
		Build();
		m_TooltipWidget.Inflate();
	}

	protected void AddElement(T a_element)
    {
		m_Elements.Add(a_element);
		AddItem(a_element);
		Build();
		a_element.OnElementHoverEnter = OnElementHoverEnter;
		a_element.OnElementHoverExit = OnElementHoverExit;
		// A click unregisters the element from the tooltip, the same as a hover exit.
		a_element.OnElementClicked = OnElementHoverExit;
	}
	
	private void OnElementHoverEnter(BuildingToolbarElementWidget a_element)
    {
		// The tooltip follows the hovered element on x only and keeps its own y and z.
		m_TooltipWidget.transform.position = new Vector3(a_element.transform.position.x, m_TooltipWidget.transform.position.y, m_TooltipWidget.transform.position.z);
		m_TooltipWidget.RegisterElement(a_element as T);
	}

	private void OnElementHoverExit(BuildingToolbarElementWidget a_element)
	{
		m_TooltipWidget.UnregisterElement(a_element as T);
	}

    private void Build()
	{
		foreach (T element in m_Elements)
		{
			// Elements are moved back under the panel first; otherwise destroying the old line
			// objects below would destroy the element widgets with them.
			element.transform.SetParent(transform);
		}

		for(int i = m_LinesRoot.childCount - 1; i >= 0; --i)
        {
			GameObject.DestroyImmediate(m_LinesRoot.GetChild(i).gameObject);
		}
		
		m_Lines.Clear();

		List<BuildingToolbarElementWidget.BuildingToolbarElementCategoryData> categories = new List<BuildingToolbarElementWidget.BuildingToolbarElementCategoryData>();
		foreach (T element in m_Elements)
		{
			// Categories are deduplicated by Tag, so the first element seen with a tag decides
			// that category's Order.
			if (categories.Find(x => string.Compare(x.Tag, element.Category.Tag) == 0) == null)
			{
				categories.Add(element.Category);
			}
		}
		categories = categories.OrderBy(x => x.Order).ToList();

		for (int i = 0; i < categories.Count; i++)
		{
			BuildingToolbarElementWidget.BuildingToolbarElementCategoryData category = categories[i];
			List<T> elements = m_Elements.FindAll(x => string.Compare(x.Category.Tag, category.Tag) == 0).OrderBy(x => x.Order).ToList();
			// The separator goes into the last line of the previous category, and the next
			// category keeps filling that line while it has room.
			if (i > 0)
            {
				//Create A seperator
				GameObject.Instantiate(m_SeperatorModel, m_Lines[m_Lines.Count - 1].transform);
			}
			foreach (T item in elements)
            {
				Component element = item;
				// A new line starts when none exists or the last one already holds
				// m_MaxElementPerLine element widgets; with 10 per line, 23 elements of one
				// category give lines of 10, 10 and 3.
				if (m_Lines.Count == 0 || m_Lines[m_Lines.Count - 1].GetComponentsInChildren<BuildingToolbarElementWidget>().Length >= m_MaxElementPerLine)
				{
					GameObject lineGO = new GameObject("Line widget");
					lineGO.transform.SetParent(m_LinesRoot);
					lineGO.transform.localScale = Vector3.one;
					HorizontalLayoutGroup line = lineGO.AddComponent<HorizontalLayoutGroup>();
					line.childControlHeight = line.childControlWidth = true;
					line.childForceExpandHeight = line.childForceExpandWidth = false;
					line.spacing = 20;
					m_Lines.Add(line);
				}
				element.transform.SetParent(m_Lines[m_Lines.Count - 1].transform);
				element.transform.localScale = Vector3.one;
			}
        }

		m_RecomputedHeightStatus = EComputeStatus.Asked;
	}

    private void Update()
    {
        // Only Asked starts a coroutine, so at most one runs at a time; a Build during InProgress
        // sets Asked again and triggers another pass afterwards.
        if (m_RecomputedHeightStatus == EComputeStatus.Asked)
        {
			m_RecomputedHeightStatus = EComputeStatus.InProgress;
			StartCoroutine(SetHeight());
		}
    }

	private IEnumerator SetHeight()
    {
		// Waiting until the end of the frame lets the layout groups size the new lines before
		// their height is read.
		yield return new WaitForEndOfFrame();
		if (m_Lines.Count > 0)
		{
            // The first line's height sets both min and preferred height; when there are no lines,
            // the previous height stays.
            m_LinesLayoutElement.minHeight = m_LinesLayoutElement.preferredHeight = m_Lines[0].GetComponent<RectTransform>().sizeDelta.y;
		} 
		m_RecomputedHeightStatus = EComputeStatus.None;
	}
    #endregion
}
