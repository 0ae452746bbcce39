// Stand-in for UnityEngine.Video.VideoPlayer (Unity engine): playback state only, nothing shown.
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public bool isPlaying { get; private set; }
        public double time { get; set; }
        public void Play() => isPlaying = true;

        public void Stop()
        {
            isPlaying = false;
            time = 0;
        }
    }
}
