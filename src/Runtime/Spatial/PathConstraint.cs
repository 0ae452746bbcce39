/*
 * Holds one path elevation constraint: distance range, fade, height and slope.
 */
using UnityEngine;

    public class PathConstraint
    {
        public float DistanceStart;
        public float DistanceEnd;
        public float FadeDistance;
        public float Height;
        public float Gradient;
    }
