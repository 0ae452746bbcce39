/*
 * Unity component that relays menu requests to the shared menu controller and runs a public list
 * of event delegates, so scene objects can drive menu navigation without a controller reference of
 * their own.
 */
using DORBEDEX.Unity;
using UIEventDelegate;
using UnityEngine;

namespace UI.Menu.Unity
{
    public class MenuNavigationUtils : MonoBehaviour
    {

        public ReorderableEventList OnNavigate = new ReorderableEventList();

        /// <summary>
        /// With an empty list the call returns without running anything.
        /// </summary>
        public void ExecuteNavigationEvent() {
            if (OnNavigate.List.Count > 0) {
                EventDelegate.Execute(OnNavigate.List);
            }
        }

        /// <summary>
        /// Re-read from Core on every access rather than cached, so each forwarding method reaches
        /// whichever controller Core exposes at that moment.
        /// </summary>
        public IMenuController m_menuManager => Core.MenuController;

        public void ShowMenu(NavigableMenuComponent p_menu, bool p_hidePrevious = true)
        {
            m_menuManager.ShowMenu(p_menu, p_hidePrevious);
        }

        public void CloseCurrentMenu()
        {
            m_menuManager.CloseCurrentMenu();
        }


        public void CloseMenu(NavigableMenuComponent p_menu)
        {          
            m_menuManager.CloseMenu(p_menu);
        }


        public void CloseAll()
        {
            m_menuManager.CloseAll();
        }

        public void ShowPreviousMenu()
        {
            m_menuManager.ShowPreviousMenu();
        }



    }
}
