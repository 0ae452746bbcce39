// Stand-in for the FMOD low-level API types (FMOD Studio 1.10 C# wrapper): result codes and 3D attributes.
namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_INVALID_HANDLE,
        ERR_INVALID_PARAM,
        ERR_EVENT_NOTFOUND
    }

    public struct VECTOR
    {
        public float x;
        public float y;
        public float z;
    }

    public struct ATTRIBUTES_3D
    {
        public VECTOR position;
        public VECTOR velocity;
        public VECTOR forward;
        public VECTOR up;
    }
}
