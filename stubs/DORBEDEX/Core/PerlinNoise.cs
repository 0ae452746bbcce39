// Stand-in for DORBEDEX.PerlinNoise (studio framework): seeded 1D gradient noise and a noise-perturbed wave.
using System;

namespace DORBEDEX
{
    public class PerlinNoise
    {
        private readonly float[] m_gradients = new float[256];
        private readonly int[] m_permutation = new int[512];

        public PerlinNoise(int seed)
        {
            var random = new Random(seed);
            for (int i = 0; i < 256; i++)
            {
                m_gradients[i] = (float)random.NextDouble() * 2f - 1f;
                m_permutation[i] = i;
            }
            for (int i = 255; i > 0; i--)
            {
                int j = random.Next(i + 1);
                (m_permutation[i], m_permutation[j]) = (m_permutation[j], m_permutation[i]);
            }
            for (int i = 0; i < 256; i++)
            {
                m_permutation[256 + i] = m_permutation[i];
            }
        }

        // Gradient noise in about -0.5..0.5, smooth, 0 at integer positions.
        public float Noise(float x)
        {
            int i0 = (int)MathF.Floor(x);
            float t = x - i0;
            float g0 = m_gradients[m_permutation[i0 & 255]];
            float g1 = m_gradients[m_permutation[(i0 + 1) & 255]];
            float fade = t * t * t * (t * (t * 6f - 15f) + 10f);
            return g0 * t + (g1 * (t - 1f) - g0 * t) * fade;
        }

        // 0..1 wave of the given period whose phase is perturbed by the noise.
        public float PertubedWaveSmooth(float period, float x)
        {
            float phase = x / period;
            phase += Noise(phase * 0.5f);
            return 0.5f - 0.5f * MathF.Cos(2f * MathF.PI * phase);
        }
    }
}
