// Stand-in host of Unity's renderer (not a Unity API): renders the frame's cameras (their render callbacks, nothing
// drawn) and describes what Player and the tests read back from the renderer stand-ins.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class RenderHost
    {
        internal static void BeginFrame()
        {
            Shapes.Draw.s_drawn.Clear();
            Graphics.s_drawn.Clear();
        }

        // After LateUpdate, each active camera in depth order culls, renders and ends its render (built-in pipeline).
        internal static void Render()
        {
            foreach (Camera camera in Camera.allCameras.OrderBy(c => c.depth))
            {
                Raise(Camera.onPreCull, camera);
                Raise(Camera.onPreRender, camera);
                Raise(Camera.onPostRender, camera);
            }
        }

        static void Raise(Camera.CameraCallback callback, Camera camera)
        {
            try
            {
                callback?.Invoke(camera);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void Reset()
        {
            Camera.onPreCull = Camera.onPreRender = Camera.onPostRender = null;
            ComputeBuffer.s_live = 0;
            BeginFrame();
        }

        // "shapes drawn: Line x3, ..." and "meshes drawn: Tree x2 (indirect, of 346 instances), Skier x1 (12 instances),
        // ..." (this frame), "clips playing: Walking x2, ..." (clips blended in with a weight, by how many playing graphs),
        // "renderer PATH: MATERIAL" for each visible renderer (and "terrain PATH: MATERIAL" for each active
        // terrain) whose material is no longer the one it was given first (a renderer's followed by its material's
        // colours), "compute buffers: N" (created and not released)
        public static string Describe()
        {
            StringBuilder text = new StringBuilder();
            if (Shapes.Draw.s_drawn.Count > 0)
            {
                text.Append("shapes drawn: ").AppendLine(string.Join(", ", Shapes.Draw.s_drawn.Select(p => p.Key + " x" + p.Value)));
            }
            if (Graphics.s_drawn.Count > 0)
            {
                text.Append("meshes drawn: ").AppendLine(string.Join(", ", Graphics.s_drawn.Select(p => p.Key + " x" + p.Value.Draws
                    + (p.Value.Indirect ? " (indirect, of " + p.Value.Instances + " instances)" : " (" + p.Value.Instances + " instances)"))));
            }
            SortedDictionary<string, int> clips = Playables.GraphData.ClipsPlaying();
            if (clips.Count > 0)
            {
                text.Append("clips playing: ").AppendLine(string.Join(", ", clips.Select(p => p.Key + " x" + p.Value)));
            }
            foreach (Renderer renderer in Object.FindObjectsOfType<Renderer>().Where(r => r.isVisible && r.sharedMaterial != r.m_firstMaterial))
            {
                text.Append("renderer ").Append(Path(renderer.transform)).Append(": ").Append(renderer.sharedMaterial?.name);
                text.AppendLine(string.Concat(renderer.sharedMaterial?.m_properties.m_values.Values.OfType<Color>().Select(c => " " + c) ?? new string[0]));
            }
            foreach (Terrain terrain in Object.FindObjectsOfType<Terrain>().Where(t => t.isActiveAndEnabled && t.materialTemplate != t.m_firstMaterial))
            {
                text.Append("terrain ").Append(Path(terrain.transform)).Append(": ").AppendLine(terrain.materialTemplate?.name);
            }
            return text.Append("compute buffers: ").Append(ComputeBuffer.s_live).AppendLine().ToString();
        }

        static string Path(Transform transform)
        {
            string path = transform.name;
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                path = t.name + "/" + path;
            }
            return path;
        }
    }
}
