using System.Collections;
using System.Collections.Generic;

namespace UI.Menu
{
    /// <summary>
    /// This class store any infortion on a closed menu in order to keep history.
    /// </summary>
    public class HistoryInfo : IHistoryEntry
    {
        /// <summary>
        /// The parameter is named m_menu even though it is an argument, not a field.
        /// </summary>
        public HistoryInfo(INavigableMenu m_menu, IDataCollection p_context)
        {
            this.Menu = m_menu;
            Context = p_context;
        }



        public INavigableMenu Menu { get; private set; } = null;



        /// <summary>
        /// Gets the context.
        /// </summary>
        /// <value>The context.</value>
        public IDataCollection Context { get; private set; } = null;



    }

    /// <summary>
    /// This class store all menu which are no longer displayed.
    /// </summary>
    public class MenuHistory : IMenuHistory
    {


        /// <summary>
        /// Store specified menu in the history list.
        /// </summary>
        /// <param name="p_menu">Menu to stack</param>
        public void Store(INavigableMenu m_menu, IDataCollection p_context)
        {
            // Entries are kept last-in, first-out.
            m_history.Push(new HistoryInfo(m_menu, p_context));
        }



        /// <summary>
        /// Get the menu on top of the stack and remove it from the stack.
        /// </summary>
        /// <returns>The menu on top of the stack</returns>
        public IHistoryEntry PopOut()
        {
            // Stack.Pop throws InvalidOperationException on an empty stack, so callers check Count
            // first.
            return m_history.Pop();
        }

        #region History



        /// <summary>
        /// Gets the last entry stacked
        /// </summary>
        public IHistoryEntry GetLastEntry()
        {
            // Peek also throws on an empty stack, but it leaves the entry in place.
            return m_history.Peek();
        }



        /// <summary>
        /// Gets history count.
        /// </summary>
        /// <value>History count.</value>
        public int Count
        {
            get
            {
                return m_history.Count;
            }
        }

        /// <summary>
        /// Stack for menus
        /// </summary>
        private Stack<HistoryInfo> m_history = new Stack<HistoryInfo>();

        #endregion History
    }
}
