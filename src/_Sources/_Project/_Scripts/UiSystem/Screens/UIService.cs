using System;
using System.Collections.Generic;
using UnityEngine;

// The screen stack of the scene's canvas: shows screens (instantiating prefabs once), Back closes the top one.
// A modal screen opens over the current one; any other screen hides what was shown until it is closed.
// A screen of the canvas with a shortcut input opens on its key (the screen closes itself on it).
public class UIService : MonoBehaviour
{
    public static event Action OnUIServiceReady;

    private List<Screen> m_stack = new List<Screen>();
    private Dictionary<Screen, Screen> m_instances = new Dictionary<Screen, Screen>();
    private bool m_isChanging;
    private Dictionary<Screen, InputKeyCombiner> m_shortcuts = new Dictionary<Screen, InputKeyCombiner>();
    private Screen m_lastHidden;
    private int m_lastHiddenFrame = -1;

    private Screen Current { get { return m_stack.Count > 0 ? m_stack[m_stack.Count - 1] : null; } }

    private void Awake()
    {
        Interface.UIService = this;
        OnUIServiceReady?.Invoke();
    }

    private void Start()
    {
        foreach (Screen _screen in GetComponentsInChildren<Screen>(true))
        {
            if (_screen.shortcut != EInputType.None)
            {
                Hook(_screen);
                m_shortcuts[_screen] = Core.InputManager.GetKeyControls(_screen.shortcut);
            }
        }
    }

    // After the screens' own Update: a screen that closed on its key this frame stays closed
    private void LateUpdate()
    {
        foreach (KeyValuePair<Screen, InputKeyCombiner> _shortcut in m_shortcuts)
        {
            bool _justHidden = _shortcut.Key == m_lastHidden && m_lastHiddenFrame == Time.frameCount;
            if (!_shortcut.Key.IsShown && !_justHidden && _shortcut.Value.GetKeyDown())
            {
                Show(_shortcut.Key);
            }
        }
    }

    private void OnDestroy()
    {
        if (Interface.UIService == this)
        {
            Interface.UIService = null;
        }
    }

    public T Show<T>(T a_screen) where T : Screen
    {
        T _screen = GetInstance(a_screen);
        m_isChanging = true;
        m_stack.Remove(_screen);
        if (!_screen.isModal)
        {
            foreach (Screen _shown in m_stack)
            {
                if (_shown.IsShown)
                {
                    _shown.Hide();
                }
            }
        }
        m_stack.Add(_screen);
        _screen.Show();
        m_isChanging = false;
        return _screen;
    }

    public void Back()
    {
        Screen _top = Current;
        if (_top == null)
        {
            return;
        }
        m_isChanging = true;
        m_stack.RemoveAt(m_stack.Count - 1);
        _top.Hide();
        ShowVisibleScreens();
        m_isChanging = false;
    }

    public void SendMessageToScreen(string a_message)
    {
        if (Current != null)
        {
            Current.ReceiveMessage(a_message);
        }
    }

    // A prefab is instantiated under the service once; a screen of the scene is used as it is
    private T GetInstance<T>(T a_screen) where T : Screen
    {
        if (a_screen.gameObject.scene.IsValid())
        {
            Hook(a_screen);
            return a_screen;
        }
        if (!m_instances.TryGetValue(a_screen, out Screen _instance) || _instance == null)
        {
            _instance = Instantiate(a_screen, transform);
            m_instances[a_screen] = _instance;
            Hook(_instance);
        }
        return (T)_instance;
    }

    private void Hook(Screen a_screen)
    {
        a_screen.OnScreenHide = OnScreenHidden;
    }

    // The screens from the last non-modal one to the top are the ones on display
    private void ShowVisibleScreens()
    {
        int _first = m_stack.FindLastIndex(s => !s.isModal);
        for (int i = Math.Max(_first, 0); i < m_stack.Count; ++i)
        {
            if (!m_stack[i].IsShown)
            {
                m_stack[i].Show();
            }
        }
    }

    // A screen that hides itself (its own close button) leaves the stack
    private void OnScreenHidden(Screen a_screen)
    {
        m_lastHidden = a_screen;
        m_lastHiddenFrame = Time.frameCount;
        if (m_isChanging || !m_stack.Contains(a_screen))
        {
            return;
        }
        m_isChanging = true;
        bool _wasTop = a_screen == Current;
        m_stack.Remove(a_screen);
        if (_wasTop)
        {
            ShowVisibleScreens();
        }
        m_isChanging = false;
    }
}
