// Stand-in for DORBEDEX.Time.Clock (studio framework): a scaled, pausable view on a TimeSource. Elapsed is the
// scaled delta of the source's last tick (0 while paused); Time is the scaled total, settable for a restore.
namespace DORBEDEX.Time
{
    public class Clock
    {
        public TimeSource Source { get; }
        public float Speed { get; set; } = 1f;
        public float Time { get; set; }
        public float Elapsed { get; private set; }
        public bool Running { get; private set; }

        public Clock(TimeSource source)
        {
            Source = source;
            Source.OnTick += OnSourceTick;
        }

        public void Start()
        {
            Running = true;
        }

        public void Pause()
        {
            Running = false;
            Elapsed = 0f;
        }

        private void OnSourceTick(float deltaTime)
        {
            Elapsed = Running ? deltaTime * Speed : 0f;
            Time += Elapsed;
        }
    }
}
