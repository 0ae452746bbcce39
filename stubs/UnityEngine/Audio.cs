// Stand-in for UnityEngine.AudioClip (Unity engine): clip data placeholder, nothing played.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; set; }
        public int samples { get; set; }
        public int channels { get; set; } = 2;
        public int frequency { get; set; } = 44100;
    }
}
