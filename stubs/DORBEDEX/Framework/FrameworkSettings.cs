// Stand-in for the DORBEDEX framework's configuration asset (studio code, absent): the modules of each scene,
// in the order they start (Resources "Framework/FrameworkSettings").
using System.Collections.Generic;
using UnityEngine;

namespace DORBEDEX.Unity.Framework
{
    public class FrameworkSettings : ScriptableObject
    {
        public List<SceneModules> Scenes = new List<SceneModules>();

        public class SceneModules
        {
            public string Name;
            public List<ScriptableObject> Modules = new List<ScriptableObject>();
        }
    }
}
