// The start: plays the Unity player's part. It loads the boot scene (whose LaunchComponent starts the game through
// the framework), runs the frame loop, and feeds the input commands read from a file or standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using DORBEDEX.Unity.Framework;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Snowtopia.Player
{
    /// <summary>
    /// Drives the game from text commands. Each input command sets the input state through
    /// PlayerHost and then steps one or more fixed frames, so the game reacts before the next
    /// command runs.
    /// </summary>
    public class Host
    {
        /// <summary>
        /// This is the fixed step for every simulated frame, so "seconds" converts to frames by
        /// dividing by it.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        /// <summary>
        /// Receives command replies, error notes and screen dumps; Main passes Console.Out.
        /// </summary>
        private readonly TextWriter m_output;

        public Host(TextWriter output)
        {
            m_output = output;
        }

        /// <summary>
        /// Main checks this before reading each line, so a quit from either source stops the
        /// script.
        /// </summary>
        public bool Quitted => m_quitted || PlayerHost.QuitRequested;

        private bool m_quitted;
        /// <summary>
        /// This is the element the last hover entered, kept so the next hover can send it an exit
        /// first. It becomes null after a hover whose path isn't found.
        /// </summary>
        private GameObject m_hovered;

        /// <summary>
        /// Main boots first, then runs one command per line until a quit or the end of input, and
        /// always returns 0.
        /// </summary>
        public static int Main(string[] args)
        {
            Host host = new Host(Console.Out);
            host.Boot();
            TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            string line;
            // Quitted is tested before the read, so lines after a quit command are never read.
            while (!host.Quitted && (line = input.ReadLine()) != null)
            {
                host.Run(line);
            }
            // Input that ends without a quit still quits, and this check keeps Quit from running a
            // second time.
            if (!host.Quitted)
            {
                host.Quit();
            }
            return 0;
        }

        // Loads the boot scene, as the Unity player does with the first scene of the build.
        public void Boot()
        {
            SceneManager.LoadScene("Boot");
        }

        /// <summary>
        /// A count of zero or less steps no frame.
        /// </summary>
        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                PlayerHost.Step(FrameTime);
            }
        }

        public void Run(string line)
        {
            // Splitting into at most two parts keeps the argument whole: "press Canvas/Menu/Play
            // Button" gives "press" and "Canvas/Menu/Play Button".
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return;
            }
            // With no argument, rest is empty, so a bare "click" presses the left button.
            string rest = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "frames":
                    // A non-integer argument throws a FormatException out of Run.
                    Frames(int.Parse(rest, CultureInfo.InvariantCulture));
                    break;
                case "seconds":
                    // The count is rounded up, so any part of a frame counts as a whole frame:
                    // 0.05 seconds is 1.5 frames, which gives 2.
                    Frames(Mathf.CeilToInt(float.Parse(rest, CultureInfo.InvariantCulture) / FrameTime));
                    break;
                case "key":
                    // The key is pressed and released with a frame after each, so the game sees
                    // one frame with the key down and then one with it up. Key names ignore case,
                    // so "key space" gives KeyCode.Space.
                    PlayerHost.SetKey(Key(rest), true);
                    Frames(1);
                    PlayerHost.SetKey(Key(rest), false);
                    Frames(1);
                    break;
                case "hold":
                    // The key stays down across later commands until a "release" command.
                    PlayerHost.SetKey(Key(rest), true);
                    Frames(1);
                    break;
                case "release":
                    PlayerHost.SetKey(Key(rest), false);
                    Frames(1);
                    break;
                case "mouse":
                    // These are screen pixel coordinates. Extra numbers are ignored, and fewer
                    // than two throws.
                    float[] xy = Numbers(rest);
                    PlayerHost.SetMousePosition(new Vector3(xy[0], xy[1], 0f));
                    Frames(1);
                    break;
                case "mouse-world":
                    MouseWorld(Numbers(rest));
                    break;
                case "mouse-object":
                    MouseObject(rest);
                    break;
                case "click":
                    // Any argument other than "right" clicks button 0, the left button.
                    int button = rest == "right" ? 1 : 0;
                    PlayerHost.SetMouseButton(button, true);
                    Frames(1);
                    PlayerHost.SetMouseButton(button, false);
                    Frames(1);
                    break;
                case "press":
                    Press(rest);
                    break;
                case "hover":
                    Hover(rest);
                    break;
                case "type":
                    Type(rest);
                    break;
                case "screen":
                    // Written without an added line break, since each element line already ends
                    // with one.
                    m_output.Write(Screen());
                    break;
                case "quit":
                    Quit();
                    break;
                default:
                    m_output.WriteLine("Unknown command: " + line);
                    break;
            }
        }

        public void Quit()
        {
            // The flag is set after Application.Quit, so Quitted turns true even if PlayerHost
            // reports no quit request.
            Application.Quit();
            m_quitted = true;
        }

        private static KeyCode Key(string name)
        {
            // Parsing ignores case; an unknown name throws an ArgumentException.
            return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        }

        private static float[] Numbers(string text)
        {
            // Invariant culture makes "1.5" read the same under any locale.
            return text.Split(' ', StringSplitOptions.RemoveEmptyEntries)
                .Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
        }

        // Points the mouse at where the world point X,Z (on the ground below it) is seen by the main camera.
        private void MouseWorld(float[] xz)
        {
            // If the ray hits no ground, the point stays at height 0.
            Vector3 point = new Vector3(xz[0], 0f, xz[1]);
            int ground = (1 << LayerMask.NameToLayer("Terrain")) | (1 << LayerMask.NameToLayer("Terrain - Obstacle"));
            // The ray starts 10000 units up and reaches 20000 down, so ground between +10000 and
            // -10000 is found.
            if (Physics.Raycast(new Ray(new Vector3(xz[0], 10000f, xz[1]), Vector3.down), out RaycastHit hit, 20000f, ground))
            {
                point = hit.point;
            }
            Camera camera = Camera.main;
            // Without a main camera, the mouse goes to the screen origin.
            Vector3 screen = camera != null ? camera.WorldToScreenPoint(point) : Vector3.zero;
            PlayerHost.SetMousePosition(new Vector3(screen.x, screen.y, 0f));
            Frames(1);
        }

        // Points the mouse at a scene object (by path) as the main camera sees it.
        private void MouseObject(string path)
        {
            GameObject target = Find(path);
            if (target == null)
            {
                m_output.WriteLine("No active object at " + path);
                return;
            }
            // The aim is one unit above the object's pivot.
            Vector3 screen = Camera.main.WorldToScreenPoint(target.transform.position + Vector3.up);
            PlayerHost.SetMousePosition(new Vector3(screen.x, screen.y, 0f));
            Frames(1);
        }

        // Clicks the UI element at a GameObject path, as the event system does for a pointer click on it.
        private void Press(string path)
        {
            GameObject target = Find(path);
            if (target == null)
            {
                m_output.WriteLine("No active element at " + path);
                return;
            }
            PointerEventData data = new PointerEventData(EventSystem.current);
            // Only handlers on the target itself are called, with a fresh event holding no pointer
            // position.
            Send<IPointerClickHandler>(target, handler => handler.OnPointerClick(data));
            Frames(1);
        }

        // Moves the pointer onto the UI element at a GameObject path (leaving the one it was over), as the event
        // system does for a pointer entering and exiting elements.
        private void Hover(string path)
        {
            GameObject target = Find(path);
            PointerEventData data = new PointerEventData(EventSystem.current);
            if (m_hovered != null)
            {
                // The exit goes out before the lookup result is checked, so the old element is
                // left even when the new path fails.
                Send<IPointerExitHandler>(m_hovered, handler => handler.OnPointerExit(data));
            }
            // This is set before the null check, so a failed hover forgets the old element and a
            // later hover sends it no second exit.
            m_hovered = target;
            if (target == null)
            {
                m_output.WriteLine("No active element at " + path);
                return;
            }
            Send<IPointerEnterHandler>(target, handler => handler.OnPointerEnter(data));
            Frames(1);
        }

        // Sends a pointer event to the handlers of an element; an exception in a handler is logged, as the event
        // system does, and the player goes on.
        private static void Send<T>(GameObject target, Action<T> send)
        {
            // The handler list is copied first, so handlers that add or remove components don't
            // disturb the loop.
            foreach (T handler in target.GetComponents<Component>().OfType<T>().ToList())
            {
                try
                {
                    send(handler);
                }
                catch (Exception e)
                {
                    // Logging here lets the remaining handlers still run.
                    Debug.LogException(e);
                }
            }
        }

        // Types into the focused input field and submits it.
        private void Type(string text)
        {
            GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
            TMP_InputField tmpField = selected != null ? selected.GetComponent<TMP_InputField>() : null;
            InputField field = selected != null ? selected.GetComponent<InputField>() : null;
            // A TextMeshPro field gets both onEndEdit and onSubmit; a legacy InputField gets only
            // onEndEdit.
            if (tmpField != null)
            {
                tmpField.text = text;
                tmpField.onEndEdit.Invoke(text);
                tmpField.onSubmit.Invoke(text);
            }
            else if (field != null)
            {
                field.text = text;
                field.onEndEdit.Invoke(text);
            }
            else if (selected != null && selected.GetComponent<Dropdown>() is Dropdown dropdown)
            {
                // Picks the option with this text (or index) from the open list
                int index = dropdown.options.FindIndex(o => o.text == text);
                // Option text is tried first; only when no option matches is the text read as an
                // index, so "2" picks option 2 unless some option is named "2".
                if (index < 0 && !int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out index))
                {
                    m_output.WriteLine("No option " + text);
                    return;
                }
                dropdown.value = index;
            }
            else if (selected != null && selected.GetComponent<Slider>() is Slider slider)
            {
                // Drags the handle to this value
                slider.value = float.Parse(text, CultureInfo.InvariantCulture);
            }
            else
            {
                m_output.WriteLine("No input field has the focus");
                return;
            }
            // Only a successful change steps a frame; the error branches return without one.
            Frames(1);
        }

        private static IEnumerable<GameObject> Roots()
        {
            // Roots come from every loaded scene in scene order, so a name in an earlier scene is
            // tried first.
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                foreach (GameObject root in SceneManager.GetSceneAt(i).GetRootGameObjects())
                {
                    yield return root;
                }
            }
        }

        /// <summary>
        /// A path is a root name followed by child names: leading and trailing slashes are ignored,
        /// so "/Canvas/Menu/" means Canvas, then Menu.
        /// </summary>
        private static GameObject Find(string path)
        {
            string[] names = path.Trim('/').Split('/');
            foreach (GameObject root in Roots())
            {
                // Inactive roots or roots with another name are skipped, and later roots with the
                // same name are still tried.
                if (root.name != names[0] || !root.activeInHierarchy)
                {
                    continue;
                }
                Transform current = root.transform;
                for (int i = 1; i < names.Length && current != null; i++)
                {
                    current = Child(current, names[i]);
                }
                // activeInHierarchy also checks the ancestors, so an object under a disabled
                // parent is not found.
                if (current != null && current.gameObject.activeInHierarchy)
                {
                    return current.gameObject;
                }
            }
            return null;
        }

        // A child by name; "Name[N]" is the Nth (from 0) of the children with that name, as lists of clones have.
        private static Transform Child(Transform parent, string name)
        {
            // For "Row[2]", the bracket is at 3, the digits are "2" and the name is "Row", which
            // picks the third child named Row.
            int bracket = name.LastIndexOf('[');
            if (bracket < 0 || !name.EndsWith("]"))
            {
                // A name without a trailing bracket group is looked up by exact name.
                return parent.Find(name);
            }
            // A non-integer between the brackets throws a FormatException.
            int index = int.Parse(name.Substring(bracket + 1, name.Length - bracket - 2), CultureInfo.InvariantCulture);
            name = name.Substring(0, bracket);
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                // Each child named Row counts the index down, and the child found when it reaches
                // 0 is returned; too few such children gives null.
                if (child.name == name && index-- == 0)
                {
                    return child;
                }
            }
            return null;
        }

        // The active UI: each element's path, text and state (an element faded out by its CanvasGroup is not shown).
        public string Screen()
        {
            StringBuilder text = new StringBuilder();
            // Every root of every loaded scene is walked in hierarchy order, and then the audio
            // and render descriptions are added.
            foreach (GameObject root in Roots())
            {
                Describe(root.transform, root.name, text);
            }
            text.Append(FMOD.Studio.StudioHost.Describe());
            text.Append(RenderHost.Describe());
            return text.ToString();
        }

        private static void Describe(Transform transform, string path, StringBuilder text)
        {
            CanvasGroup group = transform.GetComponent<CanvasGroup>();
            // Returning here also hides the whole subtree. activeSelf is enough because the
            // recursion never reaches children of a hidden parent.
            if (!transform.gameObject.activeSelf || (group != null && group.alpha == 0f))
            {
                return;
            }
            List<string> parts = new List<string>();
            foreach (Component component in transform.GetComponents<Component>())
            {
                // Each component adds at most one part, in component order. An Image appears only
                // while partly filled, so full images add nothing.
                switch (component)
                {
                    case TMP_InputField tmpField:
                        parts.Add("input \"" + tmpField.text + "\"");
                        break;
                    case InputField field:
                        parts.Add("input \"" + field.text + "\"");
                        break;
                    case TMP_Text tmp when tmp.enabled:
                        parts.Add("\"" + tmp.text + "\"");
                        break;
                    case Text label when label.enabled:
                        parts.Add("\"" + label.text + "\"");
                        break;
                    case Toggle toggle:
                        parts.Add("toggle " + (toggle.isOn ? "on" : "off") + (toggle.interactable ? "" : " disabled"));
                        break;
                    case Slider slider:
                        parts.Add("slider " + slider.value.ToString(CultureInfo.InvariantCulture));
                        break;
                    case Dropdown dropdown:
                        // The option text is shown only when the value indexes an existing option.
                        parts.Add("dropdown " + dropdown.value + (dropdown.options.Count > dropdown.value && dropdown.value >= 0
                            ? " \"" + dropdown.options[dropdown.value].text + "\"" : ""));
                        break;
                    case Button button:
                        parts.Add("button" + (button.interactable ? "" : " disabled"));
                        break;
                    case Image image when image.fillAmount < 1f:
                        // At most two decimals are shown, so a fill of 0.456 prints as 0.46.
                        parts.Add("gauge " + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
                        break;
                }
            }
            if (parts.Count > 0)
            {
                // Only elements with a part print a line, such as "Canvas/Menu/Play: button", but
                // their children are still walked.
                text.Append(path).Append(": ").AppendLine(string.Join(", ", parts));
            }
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                // This builds the same "Name[N]" form that Child reads. Three siblings named Row
                // become Row[0], Row[1] and Row[2]; a name no sibling shares gets no suffix.
                int same = 0, index = 0;
                for (int j = 0; j < transform.childCount; j++)
                {
                    if (transform.GetChild(j).name == child.name)
                    {
                        index += j < i ? 1 : 0;
                        same++;
                    }
                }
                Describe(child, path + "/" + child.name + (same > 1 ? "[" + index + "]" : ""), text);
            }
        }
    }
}
