// Stand-in for DORBEDEX.Time.TimeSource (studio framework): a time accumulator advanced by hand; clocks follow it.
using System;

namespace DORBEDEX.Time
{
    public class TimeSource
    {
        public float Time { get; private set; }
        public float Elapsed { get; private set; }

        public event Action<float> OnTick;

        public void Tick(float deltaTime)
        {
            Elapsed = deltaTime;
            Time += deltaTime;
            OnTick?.Invoke(deltaTime);
        }
    }
}
