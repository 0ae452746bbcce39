/*
 * Defines an editor-authored prop asset for the instanced renderer. It holds a vertical offset,
 * orientation and wind flags, and up to three levels of detail with their maximum distances. Each
 * level carries its mesh, material and shadow settings. Odin inspector attributes group the fields
 * and hide the Lod1 and Lod2 definitions unless their flags are set.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Snowtopia.Graphics.Instancing
{
    public class ModelLodDefinition
    {
        public Mesh Mesh;
        public Material Material;
        public bool EnableShadows;
        public Mesh ShadowProxyMesh;
    }

    public class ModelDefinition
    {
        public ModelLodDefinition Lod0;
        public ModelLodDefinition Lod1;
        public ModelLodDefinition Lod2;

        public float Lod0MaxDistance;
        public float Lod1MaxDistance;
        public float Lod2MaxDistance;
    }

    [CreateAssetMenu(menuName = "Snowtopia/Graphics/Props")]
    public class InstancingModelAsset : SerializedScriptableObject
    {
        [TitleGroup("Parameters")]
        public float VerticalOffset;
        
        [TitleGroup("Options")]
        public bool FixOrientation;
        public bool ApplyWind;
        
        [TitleGroup("Distances")]
        public float Lod0MaxDistance;
        [TitleGroup("Distances")]
        public float Lod1MaxDistance;
        [TitleGroup("Distances")]
        public float Lod2MaxDistance;
        
        [TitleGroup("Lod 0")]
        public ModelLodDefinition Lod0 = new();
        
        [TitleGroup("Lod 1")]
        public bool Lod1Enabled;
        /// <summary>
        /// ShowIf only hides the field in the inspector; Lod1 is still created and kept when the
        /// flag is off.
        /// </summary>
        [ShowIf("Lod1Enabled")]
        public ModelLodDefinition Lod1 = new();
        
        [TitleGroup("Lod 2")]
        public bool Lod2Enabled;
        [ShowIf("Lod2Enabled")]
        public ModelLodDefinition Lod2 = new();
    }
}
