// Stand-in for LBE.Utils.PerlinNoise (LBE utilities): seeded 1-D gradient noise and a wave whose phase it perturbs.
using System;

namespace LBE.Utils
{
    public class PerlinNoise
    {
        readonly float[] m_gradients = new float[256];
        readonly int[] m_permutation = new int[512];

        public PerlinNoise(int seed)
        {
            Random random = new Random(seed);
            for (int i = 0; i < 256; i++)
            {
                m_gradients[i] = (float)(random.NextDouble() * 2.0 - 1.0);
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

        // Gradient noise in about [-0.5, 0.5], 0 at integer coordinates.
        float Noise(float x)
        {
            int cell = (int)Math.Floor(x);
            float t = x - cell;
            int i0 = cell & 255;
            float g0 = m_gradients[m_permutation[i0]];
            float g1 = m_gradients[m_permutation[i0 + 1]];
            float fade = t * t * t * (t * (t * 6f - 15f) + 10f);
            float a = g0 * t;
            float b = g1 * (t - 1f);
            return a + (b - a) * fade;
        }

        // Smooth wave in [0, 1] of the given period along x, its phase perturbed by the noise.
        public float PertubedWaveSmooth(float period, float x)
        {
            float phase = x / period;
            phase += Noise(phase) + 0.5f * Noise(2f * phase + 17.3f);
            return 0.5f - 0.5f * (float)Math.Cos(2.0 * Math.PI * phase);
        }
    }
}
