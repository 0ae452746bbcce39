using UI.Unity;
using UnityEngine;
using DORBEDEX.Unity;

namespace UI.Menu.Unity
{
    /// <summary>
    /// Base class for any UI menu, you can have many on screen.
    /// Can be linked to a GameObject with an Animator component.
    /// </summary>
    public class NavigableMenuComponent : DisplayableComponent, INavigableMenu
    {

        //---------------------------------------------------------------------        
        // PROPERTY
        //---------------------------------------------------------------------
        public bool Interactable
        {
            get { return m_interactable; }
            // The setter needs m_canvasGroup, which Awake assigns, so it cannot be used before
            // Awake has run.
            private set
            {
                m_interactable = value;
                m_canvasGroup.interactable = m_interactable;
            }
        }



        //---------------------------------------------------------------------        
        // PROTECTED VARIABLES / PROPERTIES
        //---------------------------------------------------------------------
        /// <summary>
        /// Reference to the attached Canvas Group
        /// </summary>
        protected CanvasGroup m_canvasGroup { get; set; }

        //---------------------------------------------------------------------        
        // VIRTUAL METHODS
        //---------------------------------------------------------------------

        /// <summary>
        /// Called on awake of the UI. Attempts to find the associated Animator,
        /// falls back to Enable_Disable if not found
        /// </summary>
        protected override void Awake()
        {
            // The base Awake resolves the transition type before the CanvasGroup is set up.
            base.Awake();
            m_canvasGroup = GetComponent<CanvasGroup>();
            // A CanvasGroup is added when none is present, so interactability can always be driven
            // through it.
            if (m_canvasGroup == null) {
                m_canvasGroup = gameObject.AddComponent<CanvasGroup>() as CanvasGroup;
            }
            // This applies the serialised m_interactable value as the starting state.
            m_canvasGroup.interactable = Interactable;
        }

        //---------------------------------------------------------------------        
        // FIELDS
        //---------------------------------------------------------------------

        /// <summary>
        /// Determines if the menu should be interactable or not
        /// </summary>
        public bool m_interactable = true;

        /// <summary>
        /// Registers this menu as the current one when none is set
        /// </summary>
        public void Start()
        {
            // A menu that is inactive at Start never registers itself. When several menus start
            // with no current menu, the first Start to run wins. This assignment neither opens the
            // menu nor touches the history.
            if (isActiveAndEnabled && Core.MenuController.CurrentMenu == null) {
                Core.MenuController.CurrentMenu = this;
            }
        }

        //---------------------------------------------------------------------        
        // PUBLIC METHODS
        //---------------------------------------------------------------------

        /// <summary>
        /// Opens the menu using the specified transition
        /// </summary>
        public override void Open()
        {
            // Refresh runs before the transition and before HasOpened fires, so content is up to
            // date when the menu appears.
            Refresh();
            base.Open();
        }

        /// <summary>
        /// This is an empty hook for subclasses. It also runs when MenuController shows a menu that
        /// is already open.
        /// </summary>
        public virtual void Refresh()
        {

        }

        /// <summary>
        /// Allow to set specific data object later when the listener must be refresh.
        /// </summary>
        public void SetDataContext(string p_dataHolder,bool p_forceRefresh = true)
        {
        }

    }
}
