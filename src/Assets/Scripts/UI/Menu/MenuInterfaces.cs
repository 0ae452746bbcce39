/*
 * Menu navigation contracts: a controller shows and closes navigable menus, and a history stores
 * each menu with its data context so a previous menu can be shown again.
 */
namespace UI.Menu
{
    public interface IHistoryEntry
    {
        INavigableMenu Menu { get; }
        IDataCollection Context { get; }
    }

    public interface IMenuController
    {
        IMenuHistory m_history { get; }
        IDataCollection CurrentContext { get; }
        INavigableMenu CurrentMenu { get; set; }

        void ShowMenu(INavigableMenu p_menu, bool p_hidePrevious = true);
        void CloseCurrentMenu();
        void CloseMenu(INavigableMenu p_menu);
        void CloseAll();
        void ShowPreviousMenu();
    }

    public interface IMenuHistory
    {
        /// <summary>
        /// Each stored entry pairs a menu with the data context it was shown with, matching
        /// IHistoryEntry.
        /// </summary>
        void Store(INavigableMenu m_menu, IDataCollection p_context);
        IHistoryEntry PopOut();
        IHistoryEntry GetLastEntry();

        int Count { get; }
    }

    public interface INavigableMenu : IDisplayable
    {
        bool Interactable { get; }

        void Refresh();
    }
}
