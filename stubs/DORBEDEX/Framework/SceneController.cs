// Stand-in for the DORBEDEX framework's scene controller (studio code, absent): changes the main scene, loads the
// scenes its modules need, and starts, updates and ends the modules that FrameworkSettings configures for it.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DORBEDEX.Unity.Framework
{
    public class SceneController
    {
        private FrameworkSettings m_settings;
        private readonly List<IModule> m_modules = new List<IModule>();
        private readonly List<string> m_moduleScenes = new List<string>();
        // The static fields of the holders the modules fill (their Targets), as the program's start has them
        private Dictionary<FieldInfo, object> m_freshTargets;

        public IReadOnlyList<IModule> Modules => m_modules;

        // Ends the modules the new scene doesn't list, unloads the scene left, loads the new one beside the scenes loaded
        // additively by the game, then starts the new modules in their order, each once the scenes it needs are loaded
        // (the interface's scene comes after the game's services exist: its widgets read them on Awake).
        public AsyncOperation ChangeScene(string sceneName)
        {
            Hook();
            List<IModule> wanted = ModulesOf(sceneName);
            m_freshTargets = m_freshTargets ?? TargetFields(m_settings.Scenes.SelectMany(s => ModulesOf(s.Name))).ToDictionary(f => f, f => f.GetValue(null));
            Scene left = SceneManager.GetActiveScene();
            // Changing to the scene already shown reloads it: its modules start again, but for those every scene runs
            bool reload = left.IsValid() && left.name == sceneName;
            List<IModule> kept = reload ? m_settings.Scenes.Select(s => ModulesOf(s.Name)).Aggregate((a, b) => a.Intersect(b).ToList()) : wanted;
            List<IModule> ended = m_modules.Where(m => !kept.Contains(m)).ToList();
            for (int i = m_modules.Count - 1; i >= 0; i--)
            {
                if (!kept.Contains(m_modules[i]))
                {
                    m_modules[i].End();
                    m_modules.RemoveAt(i);
                }
            }

            List<string> scenes = kept.SelectMany(m => m.Scenes ?? Enumerable.Empty<string>()).Where(s => s != null).Distinct().ToList();
            foreach (string scene in m_moduleScenes.Where(s => !scenes.Contains(s)).ToList())
            {
                SceneManager.UnloadSceneAsync(scene);
                m_moduleScenes.Remove(scene);
            }
            if (left.IsValid())
            {
                SceneManager.UnloadSceneAsync(left);
            }
            // Once their scenes are gone, the holders that only the ended modules fill go back to how the program's
            // start has them: the next game starts from them
            foreach (FieldInfo field in TargetFields(ended).Except(TargetFields(kept)))
            {
                field.SetValue(null, m_freshTargets[field]);
            }
            AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            operation.completed += _ =>
            {
                SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
                StartModules(wanted, 0);
            };
            return operation;
        }

        private void StartModules(List<IModule> wanted, int index)
        {
            for (; index < wanted.Count; index++)
            {
                IModule module = wanted[index];
                if (m_modules.Contains(module))
                {
                    continue;
                }
                AsyncOperation loading = null;
                foreach (string scene in (module.Scenes ?? Enumerable.Empty<string>()).Where(s => s != null && !m_moduleScenes.Contains(s)))
                {
                    loading = SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive);
                    m_moduleScenes.Add(scene);
                }
                if (loading != null)
                {
                    int next = index;
                    loading.completed += _ => StartModules(wanted, next);
                    return;
                }
                Framework.Log.Write("Start module " + module.GetType().Name);
                m_modules.Add(module);
                module.Start();
            }
            m_modules.Sort((a, b) => wanted.IndexOf(a).CompareTo(wanted.IndexOf(b)));
        }

        // Loads a scene beside the current one; false when no such scene exists.
        public bool LoadSceneAdditive(string sceneName)
        {
            if (!File.Exists(Path.Combine(PlayerHost.ResourcesRoot, "Scenes", sceneName + ".json")))
            {
                return false;
            }
            SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
            return true;
        }

        // Ends every running module (the application quits).
        public void EndAll()
        {
            for (int i = m_modules.Count - 1; i >= 0; i--)
            {
                m_modules[i].End();
            }
            m_modules.Clear();
            m_moduleScenes.Clear();
        }

        private static IEnumerable<FieldInfo> TargetFields(IEnumerable<IModule> modules)
        {
            return modules.SelectMany(m => m.Targets ?? Enumerable.Empty<System.Type>()).Where(t => t != null).Distinct()
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic));
        }

        private List<IModule> ModulesOf(string sceneName)
        {
            if (m_settings == null)
            {
                m_settings = Resources.Load<FrameworkSettings>("Framework/FrameworkSettings");
            }
            FrameworkSettings.SceneModules entry = m_settings?.Scenes.FirstOrDefault(s => s.Name == sceneName);
            return entry == null ? new List<IModule>() : entry.Modules.OfType<IModule>().ToList();
        }

        // Hooks the module updates on the frame loop, and the end of the modules on quitting (once).
        private void Hook()
        {
            PlayerHost.FrameUpdate -= UpdateModules;
            PlayerHost.FrameUpdate += UpdateModules;
            Application.quitting -= EndAll;
            Application.quitting += EndAll;
        }

        private void UpdateModules()
        {
            foreach (IModule module in m_modules.ToList())
            {
                module.Update();
            }
        }
    }
}
