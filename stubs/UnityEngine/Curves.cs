// Stand-in for UnityEngine.AnimationCurve, Keyframe and Gradient (Unity engine): Hermite curve and colour gradient evaluation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }

        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
    }

    [Serializable]
    public class AnimationCurve
    {
        List<Keyframe> m_keys = new List<Keyframe>();

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get => m_keys.ToArray();
            set
            {
                m_keys = new List<Keyframe>(value ?? new Keyframe[0]);
                m_keys.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;

        public float Evaluate(float time)
        {
            if (m_keys.Count == 0)
            {
                return 0f;
            }
            float start = m_keys[0].time, end = m_keys[m_keys.Count - 1].time, span = end - start;
            if (span > 0f)
            {
                WrapMode mode = time < start ? preWrapMode : time > end ? postWrapMode : WrapMode.ClampForever;
                if (mode == WrapMode.Loop)
                {
                    time = start + Mathf.Repeat(time - start, span);
                }
                else if (mode == WrapMode.PingPong)
                {
                    time = start + Mathf.PingPong(time - start, span);
                }
            }
            if (time <= start)
            {
                return m_keys[0].value;
            }
            if (time >= end)
            {
                return m_keys[m_keys.Count - 1].value;
            }
            int i = 1;
            while (m_keys[i].time < time)
            {
                i++;
            }
            Keyframe k0 = m_keys[i - 1], k1 = m_keys[i];
            float dt = k1.time - k0.time;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                return k0.value;
            }
            float s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * dt * k0.outTangent + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * dt * k1.inTangent;
        }
    }

    public enum GradientMode
    {
        Blend,
        Fixed
    }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient
    {
        GradientColorKey[] m_colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        GradientAlphaKey[] m_alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientMode mode { get; set; }

        public GradientColorKey[] colorKeys
        {
            // This gives back the stored array itself, so editing its elements changes the
            // gradient, while Unity's getter returns a fresh copy.
            get => m_colorKeys;
            set
            {
                m_colorKeys = (GradientColorKey[])value.Clone();
                Array.Sort(m_colorKeys, (a, b) => a.time.CompareTo(b.time));
            }
        }

        public Color Evaluate(float time)
        {
            Color c = Sample(m_colorKeys.Length, i => m_colorKeys[i].time, i => (Vector4)m_colorKeys[i].color, time);
            c.a = Sample(m_alphaKeys.Length, i => m_alphaKeys[i].time, i => new Vector4(m_alphaKeys[i].alpha, 0f, 0f, 0f), time).x;
            return c;
        }

        Vector4 Sample(int count, Func<int, float> timeOf, Func<int, Vector4> valueOf, float t)
        {
            if (count == 0)
            {
                return Vector4.one;
            }
            if (t <= timeOf(0))
            {
                return valueOf(0);
            }
            for (int i = 1; i < count; i++)
            {
                if (t <= timeOf(i))
                {
                    if (mode == GradientMode.Fixed)
                    {
                        return valueOf(i);
                    }
                    float f = Mathf.InverseLerp(timeOf(i - 1), timeOf(i), t);
                    return Vector4.Lerp(valueOf(i - 1), valueOf(i), f);
                }
            }
            return valueOf(count - 1);
        }
    }
}
