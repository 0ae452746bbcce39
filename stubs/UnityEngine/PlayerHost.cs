// Stand-in host of the Unity player (not a Unity API): the frame loop, input feed and paths that Player/ and the tests drive.
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerHost
    {
        static string s_persistentDataPath;

        public static string ResourcesRoot { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static string PersistentDataPath
        {
            get
            {
                s_persistentDataPath ??= Environment.GetEnvironmentVariable("SNOWTOPIA_DATA")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "Snowtopia");
                Directory.CreateDirectory(s_persistentDataPath);
                return s_persistentDataPath;
            }
            set => s_persistentDataPath = value;
        }

        public static bool QuitRequested => Application.s_quitRequested;

        public static event Action FrameUpdate;

        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            RenderHost.BeginFrame();
            SceneManager.ProcessPending();
            Engine.RunStart();
            Engine.RunMessage("Update");
            Engine.RunCoroutines(false);
            Playables.PlayableGraph.UpdateAll();
            if (FrameUpdate != null)
            {
                foreach (Action handler in FrameUpdate.GetInvocationList())
                {
                    try
                    {
                        handler();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            Engine.RunMessage("LateUpdate");
            RenderHost.Render();
            Engine.RunCoroutines(true);
            Engine.ProcessDestroyQueue();
            Input.EndFrame();
        }

        public static void SetKey(KeyCode key, bool down) => Input.SetKey(key, down);
        public static void SetMouseButton(int button, bool down) => Input.SetKey(KeyCode.Mouse0 + button, down);
        public static void SetMousePosition(Vector3 position) => Input.SetMousePosition(position);
        public static void SetMouseScroll(Vector2 delta) => Input.mouseScrollDelta = delta;

        public static void Reset()
        {
            Engine.Reset();
            SceneManager.Reset();
            JsonAssets.Reset();
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Playables.PlayableGraph.Reset();
            FMOD.Studio.StudioHost.Reset();
            RenderHost.Reset();
            Application.s_quitRequested = false;
            FrameUpdate = null;
        }
    }
}
