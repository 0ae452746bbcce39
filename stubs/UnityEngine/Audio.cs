// Stand-in for UnityEngine.AudioClip (Unity engine): clip data placeholder, nothing played.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }
}
