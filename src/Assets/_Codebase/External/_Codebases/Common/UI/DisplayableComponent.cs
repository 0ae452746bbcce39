using DORBEDEX.Unity;
using UnityEngine;
using UnityEngine.Events;

namespace UI.Unity
{
    /// <summary>
    /// Base class for any UI menu, you can have many on screen.
    /// Can be linked to a GameObject with an Animator component.
    /// </summary>
    public class DisplayableComponent : MonoBehaviour, IDisplayable
    {
        //---------------------------------------------------------------------
        // PUBLIC VARIABLES
        //---------------------------------------------------------------------

        /// <summary>
        /// Determines if the menu is currently on screen or not for sure 
        /// </summary>
        public bool IsOpened { get; protected set; }

        /// <summary>
        /// Delegate for the OnHasClosed event
        /// </summary>
        public event System.Action HasClosed;

        /// <summary>
        /// Delegate for the OnHasOpened event
        /// </summary>
        public event System.Action HasOpened;

        /// <summary>
        /// Trigger the associated has opened event when appropriate
        /// </summary>
        protected void TriggerHasOpened()
        {
            // OnOpened is invoked only inside this check, so the UnityEvent fires only when at
            // least one HasOpened subscriber exists.
            if(HasOpened != null) {
                HasOpened();
                OnOpened?.Invoke();
            }
        }

        /// <summary>
        /// Trigger the associated has closed event when appropriate
        /// </summary>
        protected void TriggerHasClosed()
        {
            // As with opening, OnClosed is invoked only when at least one HasClosed subscriber
            // exists.
            if(HasClosed != null) {
                HasClosed();
                OnClosed?.Invoke();
            }
        }

        //---------------------------------------------------------------------
        // PROTECTED VARIABLES / PROPERTIES
        //---------------------------------------------------------------------

        /// <summary>
        /// Reference to the attached Animator, if none is found behavior is
        /// set to Enable_Disable
        /// </summary>
        protected Animator m_animatorComponent
        {
            get;
            set;
        }

        //---------------------------------------------------------------------        
        // VIRTUAL METHODS
        //---------------------------------------------------------------------

        /// <summary>
        /// Called on awake of the UI. Attempts to find the associated Animator,
        /// falls back to Enable_Disable if not found
        /// </summary>
        protected virtual void Awake()
        {
            // Reset the components if needed
            if (m_transition.TransitionType == MenuTransition.MenuTransitionType.Animation) {
                // Get the animation
                m_animatorComponent = GetComponent<Animator>();
                // Switching the type here means Open and Close never call Play on a missing
                // Animator.
                if (m_animatorComponent == null) {
                    // No animation found, so we use enable/disable transitions
                    Debug.LogWarning("Menu was set to "
                        + MenuTransition.MenuTransitionType.Animation.ToString()
                        + " but Animator component was not found. Reverting back to '"
                        + MenuTransition.MenuTransitionType.Enable_Disable.ToString()
                        + "' transitions. ("
                        + gameObject.name + ")");
                    m_transition.TransitionType = MenuTransition.MenuTransitionType.Enable_Disable;

                } else {
                    // Both clip names must be non-empty. If either is missing, the type falls back
                    // to Enable_Disable, but the Animator reference found above is kept.
                    if (string.IsNullOrEmpty(m_transition.AnimationIn) || string.IsNullOrEmpty(m_transition.AnimationOut)) {
                        // Wrond animation names
                        Debug.LogWarning("Menu was set to "
                            + MenuTransition.MenuTransitionType.Animation.ToString()
                            + " but In and/or Out animation name was not set (IN:" + m_transition.AnimationIn + "|OUT:" + m_transition.AnimationOut + "). Reverting back to '"
                            + MenuTransition.MenuTransitionType.Enable_Disable.ToString()
                            + "' transitions. ("
                            + gameObject.name + ")");
                        m_transition.TransitionType = MenuTransition.MenuTransitionType.Enable_Disable;
                    }
                }
            }
        }

        //---------------------------------------------------------------------
        // FIELDS
        //---------------------------------------------------------------------

        /// <summary>
        /// Transition used to show and hide the menu
        /// </summary>
        [SerializeField]
        protected MenuTransition m_transition;

        /// <summary>
        /// Invoked when the menu has closed
        /// </summary>
        UnityEvent OnClosed;

        /// <summary>
        /// Invoked when the menu has opened
        /// </summary>
        UnityEvent OnOpened;
        #region IDisplayable implementation

        //---------------------------------------------------------------------        
        // PUBLIC VARIABLES
        //---------------------------------------------------------------------

        /// <summary>
        /// Determines if the menu should be on screen or not in a moment
        /// </summary>
        public virtual bool Visibility
        {
            set
            {
                // There is no getter, so read IsOpened for the current state. True calls Open and
                // false calls Close, even if the menu is already in that state.
                if (value) {
                    Open();
                } else {
                    Close();
                }
            }
        }

        //---------------------------------------------------------------------        
        // VIRTUAL METHODS
        //---------------------------------------------------------------------

        /// <summary>
        /// Opens the menu using the specified transition
        /// </summary>
        public virtual void Open()
        {
            // Display element process
            switch (m_transition.TransitionType) {
                // Enable / Disable
                case MenuTransition.MenuTransitionType.Enable_Disable:
                    // Unity's overloaded comparison makes this false once the object has been
                    // destroyed, so SetActive is skipped on a destroyed menu.
                    if (this != null) {
                        gameObject.SetActive(true);
                    }
                    break;

                // Animation (Needs Animation component)
                case MenuTransition.MenuTransitionType.Animation:
                    // Awake leaves the type as Animation only when it found an Animator and both
                    // clip names.
                    m_animatorComponent.Play(m_transition.AnimationIn);
                    break;
            }

            // IsOpened is set as soon as the transition starts, even while the In animation may
            // still be playing.
            IsOpened = true;
            TriggerHasOpened();
        }

        /// <summary>
        /// Closes the menu using the specified transition
        /// </summary>
        public virtual void Close()
        {
            // Hide element process
            switch (m_transition.TransitionType) {
                // Enable / Disable
                case MenuTransition.MenuTransitionType.Enable_Disable:
                    if (this != null) {
                        gameObject.SetActive(false);
                    }
                    break;
                // Animation (Needs Animation component)]
                case MenuTransition.MenuTransitionType.Animation:
                    m_animatorComponent.Play(m_transition.AnimationOut);
                    break;

            }

            // IsOpened turns false when the Out animation starts, not when it ends.
            IsOpened = false;
            TriggerHasClosed();
        }

        #endregion IDisplayable implementation
    }
}
