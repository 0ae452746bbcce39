/*
 * Per-instance data for instanced rendering: a model id and an enabled flag, both stored as uint.
 */
namespace Snowtopia.Graphics.Instancing
{
    public struct InstanceState
    {
        public uint ModelId;
        public uint Enabled;
    }
}
