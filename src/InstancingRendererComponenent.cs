/*
 * Keeps a serialized list of instance transforms and draws them each frame with an
 * InstancingRenderer built from the model assets and resources, in edit mode as well as play mode.
 * The renderer is created lazily in Update or ResetInstances, rebuilt from scratch by
 * SetupRenderer and disposed by OnDisable. The list is the lasting state: AddInstance changes only
 * the list, while SetInstancePosition writes to both. The dev buttons rewrite every transform,
 * then rebuild the renderer.
 */
using DORBEDEX.Unity;
using Sirenix.OdinInspector;
using Snowtopia.Graphics.Instancing;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class InstancingRendererComponenent : Sirenix.OdinInspector.SerializedMonoBehaviour {
    [TitleGroup("Model Definition")]
    public List<InstancingModelAsset> MeshAssets;

    [TitleGroup("References")]
    public InstancingRenderer.Resources Resources;

    /// <summary>
    /// Serialized but hidden from the inspector; this is the data each new renderer is filled from,
    /// so it outlives any one renderer.
    /// </summary>
    [HideInInspector, SerializeField]
    public List<InstanceTransform> m_instanceTransforms;

    [TitleGroup("Dev - Position")]
    public float VerticalOffset = -1.0f;

    [TitleGroup("Dev - Scale")]
    public float BaseScale = 1.6f;
    public float ScaleVariance = 0.15f;

    [TitleGroup("Dev - Tree Duplication")]
    public float DuplicationOffset = 5.0f;
    [TitleGroup("Dev - Tree Duplication"), Range(0.0f, 1.0f)]
    public float DuplicationChance = 1.0f;

    InstancingRenderer m_instancingRenderer;

    public List<InstanceTransform> InstanceTransforms {
        get {
            return m_instanceTransforms;
        }
    }

    [TitleGroup("Data")]
    [Sirenix.OdinInspector.ShowInInspector]
    public string InstanceCount {
        get {
            // A null list reads as "0" instead of throwing in the inspector.
            if (m_instanceTransforms == null) {
                return "0";
            }

            return m_instanceTransforms.Count.ToString();
        }
    }

    InstancingRenderer InstancingRenderer {
        get {
            return m_instancingRenderer;
        }
    }

    /// <summary>
    /// Because of ExecuteInEditMode this also runs in the editor; a renderer disposed by OnDisable
    /// is rebuilt here on the next frame.
    /// </summary>
    void Update() {
        if (m_instancingRenderer == null) {
            SetupRenderer();
        }
        m_instancingRenderer.Draw(Camera.main);
    }

    void OnDisable() {
        if (m_instancingRenderer != null) {
            m_instancingRenderer.Dispose();
        }

        m_instancingRenderer = null;
    }

    [TitleGroup("Dev")]
    [Sirenix.OdinInspector.Button]
    public void Refresh() {
        SetupRenderer();
    }

    /// <summary>
    /// Disposes any previous renderer first, then loads model definitions before instances;
    /// m_instanceTransforms must not be null here.
    /// </summary>
    public void SetupRenderer() {
        if (m_instancingRenderer != null) {
            m_instancingRenderer.Dispose();
        }

        m_instancingRenderer = new InstancingRenderer(Resources);
        m_instancingRenderer.ResetModelDefinitions(MeshAssets);
        m_instancingRenderer.ResetInstances(m_instanceTransforms.ToArray(), m_instanceTransforms.Count);
    }

    public void ResetInstances() {
        if (m_instancingRenderer == null) {
            SetupRenderer();
        }

        m_instancingRenderer.ResetInstances(m_instanceTransforms.ToArray(), m_instanceTransforms.Count);
    }

    /// <summary>
    /// The new instance gets a random Y rotation and scale 1, but it is not passed to the renderer
    /// here; ResetInstances or Refresh copies the list over.
    /// </summary>
    public void AddInstance(Vector3 position) {
        var t = new InstanceTransform {
            Position = position,
            RotationY = DORBEDEX.RandomHelper.NextFloat(Core.Random, 0, 2.0f * 3.14f),
            Scale = 1.0f
        };
        m_instanceTransforms.Add(t);
    }

    /// <summary>
    /// The enabled state goes only to the renderer, not into m_instanceTransforms, so a rebuild by
    /// SetupRenderer starts from the list alone.
    /// </summary>
    public void SetInstanceState(int instanceId, bool enabled) {
        m_instancingRenderer.SetInstanceState(instanceId, enabled);
    }

    public void SetInstancePosition(int instanceId, Vector3 position) {
        // The element is read out, changed and stored back, so the list keeps the new position as
        // well as the renderer.
        var t = m_instanceTransforms[instanceId];
        t.Position = position;
        m_instanceTransforms[instanceId] = t;
        m_instancingRenderer.SetInstancePosition(instanceId, position);
    }

    /// <summary>
    /// SetInstanceState and SetInstancePosition go to the renderer, while this call is forwarded on
    /// its own, so callers decide when to flush.
    /// </summary>
    public void FlushInstanceChanges() {
        m_instancingRenderer.FlushInstanceChanges();
    }

    [TitleGroup("Dev - Position")]
    [Sirenix.OdinInspector.Button]
    public void ResetVerticalPosition() {
        // Each instance keeps its X and Z and takes its height from World.Terrain.Project; the
        // renderer is then rebuilt.
        var count = m_instanceTransforms.Count;
        for (var j = 0; j < count; ++j) {
            var t = m_instanceTransforms[j];
            var randomOffset = DORBEDEX.Unity.RandomHelper.NextVector2(Core.Random) * DuplicationOffset;
            t.Position = World.Terrain.Project(new Vector2(t.Position.x, t.Position.z));
            m_instanceTransforms[j] = t;
        }

        Refresh();
    }

    [TitleGroup("Dev - Scale")]
    [Sirenix.OdinInspector.Button]
    public void RandomizeScale() {
        var count = m_instanceTransforms.Count;
        for (var j = 0; j < count; ++j) {
            var t = m_instanceTransforms[j];
            // Scale is BaseScale times one plus a random value within ±ScaleVariance; with 1.6 and
            // 0.15 that gives about 1.36 to 1.84.
            t.Scale = BaseScale * (1.0f + DORBEDEX.RandomHelper.NextFloat(Core.Random, -ScaleVariance, +ScaleVariance));
            m_instanceTransforms[j] = t;
        }

        Refresh();
    }

    [TitleGroup("Dev - Rotation")]
    [Sirenix.OdinInspector.Button]
    public void RandomizeOrientation() {
        var count = m_instanceTransforms.Count;
        for (var j = 0; j < count; ++j) {
            var t = m_instanceTransforms[j];
            // Replaces every rotation with a new random value over the same range AddInstance
            // uses.
            t.RotationY = DORBEDEX.RandomHelper.NextFloat(Core.Random, 0, 2.0f * 3.14f);
            m_instanceTransforms[j] = t;
        }

        Refresh();
    }
}
