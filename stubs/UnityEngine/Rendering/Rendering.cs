// Stand-in for UnityEngine.Rendering enums (Unity engine): values the game passes to renderers and meshes.
namespace UnityEngine.Rendering
{
    public enum IndexFormat
    {
        UInt16,
        UInt32
    }

    public enum ShadowCastingMode
    {
        Off,
        On,
        TwoSided,
        ShadowsOnly
    }

    public enum CompareFunction
    {
        Disabled,
        Never,
        Less,
        Equal,
        LessEqual,
        Greater,
        NotEqual,
        GreaterEqual,
        Always
    }
}
