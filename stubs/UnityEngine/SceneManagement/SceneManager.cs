// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes loaded from JSON, single and additive loads, async operations.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    internal sealed class SceneData
    {
        static int s_nextHandle;
        public readonly int Handle = ++s_nextHandle;
        public string Name;
        public string Path;
        public int BuildIndex = -1;
        public bool IsLoaded;
    }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneData m_data;

        internal Scene(SceneData data) { m_data = data; }

        public string name => m_data?.Name;
        public bool isLoaded => m_data != null && m_data.IsLoaded;
        public int handle => m_data?.Handle ?? 0;
        public bool IsValid() => m_data != null;

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            GetRootGameObjects(roots);
            return roots.ToArray();
        }

        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.m_scene == m_data && go.m_scene != null && go.m_transform.m_parent == null)
                {
                    rootGameObjects.Add(go);
                }
            }
        }

        public bool Equals(Scene other) => m_data == other.m_data;
        public override bool Equals(object other) => other is Scene s && Equals(s);
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        static readonly List<SceneData> s_scenes = new List<SceneData>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> s_pending = new List<(string, LoadSceneMode, AsyncOperation)>();
        static SceneData s_active;
        static SceneData s_dontDestroy;

        internal static SceneData ActiveSceneData
        {
            get
            {
                if (s_active == null)
                {
                    s_active = new SceneData { Name = "Boot", Path = "Scenes/Boot", IsLoaded = true, BuildIndex = 0 };
                    s_scenes.Add(s_active);
                }
                return s_active;
            }
        }

        internal static SceneData DontDestroyScene => s_dontDestroy ??= new SceneData { Name = "DontDestroyOnLoad", IsLoaded = true };

        public static int sceneCount => s_scenes.Count;
        public static Scene GetSceneAt(int index) => new Scene(s_scenes[index]);
        public static Scene GetActiveScene() => new Scene(ActiveSceneData);

        public static bool SetActiveScene(Scene scene)
        {
            if (scene.m_data == null || !scene.m_data.IsLoaded)
            {
                return false;
            }
            s_active = scene.m_data;
            return true;
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData s in s_scenes)
            {
                if (s.Name == name || s.Path == name)
                {
                    return new Scene(s);
                }
            }
            return default;
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => s_pending.Add((sceneName, mode, null));

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            s_pending.Add((sceneName, mode, op));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            AsyncOperation op = new AsyncOperation();
            if (scene.m_data == null || !s_scenes.Contains(scene.m_data))
            {
                return null;
            }
            // Unloads at once and completes the operation before returning; Unity unloads over
            // later frames and refuses to unload the last loaded scene, which this stub allows.
            Unload(scene.m_data);
            op.Complete();
            return op;
        }

        internal static void ProcessPending()
        {
            if (s_pending.Count == 0)
            {
                return;
            }
            var pending = s_pending.ToArray();
            s_pending.Clear();
            foreach (var (name, mode, op) in pending)
            {
                if (op != null && !op.allowSceneActivation)
                {
                    op.progress = 0.9f;
                    s_pending.Add((name, mode, op));
                    continue;
                }
                try
                {
                    Load(name, mode);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                op?.Complete();
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData s in s_scenes.ToArray())
                {
                    Unload(s);
                }
            }
            string shortName = name.Contains("/") ? name.Substring(name.LastIndexOf('/') + 1) : name;
            // The build index is the count of loaded scenes, not a position in the build settings
            // as in Unity.
            SceneData data = new SceneData { Name = shortName, Path = "Scenes/" + shortName, BuildIndex = s_scenes.Count };
            s_scenes.Add(data);
            if (mode == LoadSceneMode.Single || s_active == null)
            {
                s_active = data;
            }
            JsonAssets.LoadScene(data);
            data.IsLoaded = true;
        }

        static void Unload(SceneData data)
        {
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.m_scene == data && go.m_transform.m_parent == null)
                {
                    Engine.DestroyNow(go);
                }
            }
            data.IsLoaded = false;
            s_scenes.Remove(data);
            if (s_active == data)
            {
                s_active = s_scenes.Count > 0 ? s_scenes[0] : null;
            }
        }

        internal static void Reset()
        {
            s_pending.Clear();
            s_scenes.Clear();
            s_active = null;
            s_dontDestroy = null;
        }
    }
}
