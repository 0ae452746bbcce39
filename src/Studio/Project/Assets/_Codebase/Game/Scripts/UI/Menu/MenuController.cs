using System.Collections;
using System.Collections.Generic;

namespace UI.Menu
{
    /// <summary>
    /// UI/Menu Controller, allows to manage menu stack and display
    /// </summary>
    public class MenuController : IMenuController
    {
        ///<summary>
        /// Menu History, All closed menu (not hidden menu) are stack in this List.
        ///</summary>
        public IMenuHistory m_history { get; private set; }

        /// <summary>
        /// A new controller starts with an empty history and two empty contexts.
        /// </summary>
        public MenuController(){
            m_history = new MenuHistory();
            PreviousContext = new ObjectCollection();
            CurrentContext = new ObjectCollection();
        }



        public INavigableMenu CurrentMenu { get; set; } = null;



        public IDataCollection PreviousContext { get; private set; }



        public IDataCollection CurrentContext { get; private set; }



        /// <summary>
        /// Show the given menu.
        /// </summary>
        /// <param name="p_menu">Menu to show</param>
        /// <param name="p_hidePrevious">Should we hide the current menu</param>
        public void ShowMenu(INavigableMenu p_menu, bool p_hidePrevious = true)
        {
            // A null menu is ignored, so neither the current menu nor the history changes.
            if (p_menu != null) {
                // Hide the current menu
                if (p_hidePrevious && CurrentMenu != null) {
                    // Hide the current menu
                    CurrentMenu.Close();
                    // Stack the current context
                    m_history.Store(CurrentMenu, PreviousContext);
                }
                // Set the new current menu
                CurrentMenu = p_menu;
                // Show the new menu if it is not already shown
                if (!CurrentMenu.IsOpened) {
                    CurrentMenu.Open();
                } else {
                    // A menu that is already open is refreshed instead of opened again.
                    CurrentMenu.Refresh();
                }
                // The cast needs CurrentContext to be an ObjectCollection. Every context this
                // class creates or restores from history is one.
                PreviousContext = new ObjectCollection((ObjectCollection)CurrentContext);
            }
        }



        /// <summary>
        /// Close the current menu
        /// </summary>
        public void CloseCurrentMenu()
        {
            // The history is left untouched, so ShowPreviousMenu can still return to the last
            // stored menu.
            if (CurrentMenu != null) {
                CurrentMenu.Close();
                CurrentMenu = null;
            }
        }



        /// <summary>
        /// Close the given menu.
        /// </summary>
        /// <param name="p_menu">Menu</param>
        public void CloseMenu(INavigableMenu p_menu)
        {
            if (p_menu != null) {
                p_menu.Close();
                // CurrentMenu is cleared only when it is this menu. Entries for it already in the
                // history stay there.
                if (CurrentMenu == p_menu) {
                    CurrentMenu = null;
                }
            }
        }



        /// <summary>
        /// Close all menu.
        /// </summary>
        public void CloseAll()
        {
            // Close the current menu
            if (CurrentMenu != null) {
                CloseMenu(CurrentMenu);
            }

            // Close all old menu
            while (m_history.Count > 0) {
                // This empties the whole history, and only entries whose menu is still open get
                // closed.
                IHistoryEntry menu = m_history.PopOut();
                if (menu.Menu.IsOpened) {
                    menu.Menu.Close();
                }
            }
            // CurrentContext is cleared, but PreviousContext keeps its last snapshot.
            CurrentContext.Clear();
        }



        /// <summary>
        /// Show the last menu hown.
        /// </summary>
        public void ShowPreviousMenu()
        {
            // Close current menu
            if (CurrentMenu != null) {
                CurrentMenu.Close();
            }
            // CurrentMenu stays null when the history is empty.
            CurrentMenu = null;

            // Check if history contains menu to show        
            if (m_history.Count > 0) {
                // Pop the lastest menu from history
                IHistoryEntry menuInfo = m_history.PopOut();
                CurrentMenu = menuInfo.Menu;
                // The stored snapshot becomes the current context, and PreviousContext is left as
                // it was.
                CurrentContext = menuInfo.Context;
                // Show it
                if (CurrentMenu != null) {
                    // Show the new menu if it is not already shown
                    if (!CurrentMenu.IsOpened) {
                        CurrentMenu.Open();
                    } else {
                        CurrentMenu.Refresh();
                    }
                }
            }
        }
    }
}
