/*
 * Tabbed settings screen. Each tab pairs a button with a content screen, and only one tab's
 * content is shown at a time. Init connects each valid tab button to SetTabActive and hides its
 * content, and Show always reopens the first tab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScreenSettingsController : Screen
{
    //---------------------------------------------------------------------
	[Serializable]
	public class TabData
	{
		public Button TabButton;
		public Screen TabContent;
		/// <summary>
		/// Tabs missing either reference get no listener at init.
		/// </summary>
		public bool isValid => TabButton != null && TabContent != null;
	}
	//---------------------------------------------------------------------
	[SerializeField]
	private List< TabData > m_tabs = new List<TabData>();
	private TabData CurrentTab = null;

	//---------------------------------------------------------------------
	protected override void Init( )
	{
		base.Init( );

		foreach ( TabData tab in m_tabs )
		{
			if( tab.isValid )
			{
				tab.TabButton.onClick.AddListener( () => {
					SetTabActive(tab);
				});
				tab.TabContent.Hide();
			}
		}
	}
	//---------------------------------------------------------------------
	public override void Show( )
    {
		base.Show();
		// Always reopens on the first tab; when there are no tabs, passing null just closes the
		// current one.
		if( m_tabs.Count > 0 )
		{
			SetTabActive(m_tabs[0]);
		}
		else{
			SetTabActive(null);
		}
    }

	//---------------------------------------------------------------------
	public void SetTabActive( TabData a_tab )
	{
		if( CurrentTab != null )
		{
			// The active tab's button is disabled so it can't be clicked again; this re-enables
			// the previous tab's button.
			CurrentTab.TabButton.interactable = true;
			CurrentTab.TabContent.Hide();
		}

		CurrentTab = a_tab;

		if( CurrentTab != null )
		{
			CurrentTab.TabButton.interactable = false;
			CurrentTab.TabContent.Show();
		}

	}
}
