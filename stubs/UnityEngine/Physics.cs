// Stand-in for UnityEngine.Physics, Collider types and RaycastHit (Unity engine): ray casts against the colliders the game creates.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Physics.Raycast tests every live, enabled collider whose layer bit is in the mask, and skips
    /// triggers unless asked to include them. Each test goes through Collider.Raycast and the
    /// subtype's RaycastWorld; the hits are then sorted by distance and the nearest is returned.
    /// Box hits are solved in the collider's local space and mesh hits triangle by triangle.
    /// Terrain hits are found by stepping along the ray and then bisecting to the surface.
    /// </summary>
    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore,
        Collide
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public int triangleIndex { get; set; }
        public Vector3 barycentricCoordinate { get; set; }
        public Collider collider { get; internal set; }
    }

    public class Collider : Component
    {
        internal bool m_enabled = true;

        public bool isTrigger { get; set; }
        /// <summary>
        /// A collider type that does not override this gets an empty box at the transform's
        /// position, unlike Unity, whose bounds span the collider's shape.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (!RaycastWorld(ray, maxDistance, out float distance, out Vector3 normal, out int triangle))
            {
                return false;
            }
            // barycentricCoordinate is always left zero in this stub, while Unity fills it in for
            // mesh collider hits.
            hitInfo = new RaycastHit { point = ray.GetPoint(distance), normal = normal, distance = distance, collider = this, triangleIndex = triangle };
            return true;
        }

        /// <summary>
        /// A collider type that does not override this is never hit in this stub, unlike Unity,
        /// which hits colliders of every shape.
        /// </summary>
        internal virtual bool RaycastWorld(Ray ray, float maxDistance, out float distance, out Vector3 normal, out int triangle)
        {
            distance = 0f;
            normal = Vector3.up;
            triangle = -1;
            return false;
        }

        internal bool RaycastLocalBox(Ray ray, float maxDistance, Vector3 center, Vector3 size, out float distance, out Vector3 normal)
        {
            Matrix4x4 toLocal = transform.worldToLocalMatrix;
            Vector3 o = toLocal.MultiplyPoint3x4(ray.origin), d = toLocal.MultiplyVector(ray.direction);
            Bounds b = new Bounds(center, size);
            distance = 0f;
            normal = Vector3.up;
            float scale = d.magnitude;
            if (!b.IntersectRay(new Ray(o, d), out float t))
            {
                return false;
            }
            Vector3 local = o + d.normalized * t;
            Vector3 rel = local - center, ext = size * 0.5f, n = Vector3.zero;
            float best = -1f;
            for (int i = 0; i < 3; i++)
            {
                float f = ext[i] > 0f ? Mathf.Abs(rel[i]) / ext[i] : 0f;
                if (f > best)
                {
                    best = f;
                    n = Vector3.zero;
                    n[i] = Mathf.Sign(rel[i]);
                }
            }
            distance = t / scale;
            normal = transform.localToWorldMatrix.inverse.transpose.MultiplyVector(n).normalized;
            return distance <= maxDistance;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                Vector3 e = size * 0.5f;
                for (int i = 0; i < 8; i++)
                {
                    b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                }
                return b;
            }
        }

        internal override bool RaycastWorld(Ray ray, float maxDistance, out float distance, out Vector3 normal, out int triangle)
        {
            triangle = -1;
            return RaycastLocalBox(ray, maxDistance, center, size, out distance, out normal);
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        public override Bounds bounds
        {
            get
            {
                if (sharedMesh == null)
                {
                    return base.bounds;
                }
                Bounds local = sharedMesh.bounds;
                Bounds b = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                Vector3 e = local.extents;
                for (int i = 0; i < 8; i++)
                {
                    b.Encapsulate(transform.TransformPoint(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                }
                return b;
            }
        }

        internal override bool RaycastWorld(Ray ray, float maxDistance, out float distance, out Vector3 normal, out int triangle)
        {
            distance = float.MaxValue;
            normal = Vector3.up;
            triangle = -1;
            if (sharedMesh == null)
            {
                return false;
            }
            Matrix4x4 toWorld = transform.localToWorldMatrix;
            Vector3[] v = sharedMesh.vertices;
            int[] tris = sharedMesh.triangles;
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 a = toWorld.MultiplyPoint3x4(v[tris[i]]), b = toWorld.MultiplyPoint3x4(v[tris[i + 1]]), c = toWorld.MultiplyPoint3x4(v[tris[i + 2]]);
                // RayTriangle accepts triangles facing either way, so mesh colliders are hit from
                // behind as well, unlike Unity, which ignores back faces by default.
                if (Physics.RayTriangle(ray, a, b, c, out float t) && t < distance && t <= maxDistance)
                {
                    distance = t;
                    normal = Vector3.Cross(b - a, c - a).normalized;
                    triangle = i / 3;
                }
            }
            return triangle >= 0;
        }
    }

    public class TerrainCollider : Collider
    {
        public TerrainData terrainData { get; set; }

        public override Bounds bounds
        {
            get
            {
                if (terrainData == null)
                {
                    return base.bounds;
                }
                Bounds b = terrainData.bounds;
                b.center += transform.position;
                return b;
            }
        }

        internal override bool RaycastWorld(Ray ray, float maxDistance, out float distance, out Vector3 normal, out int triangle)
        {
            triangle = -1;
            distance = 0f;
            normal = Vector3.up;
            if (terrainData == null || !bounds.IntersectRay(ray, out float enter) || enter > maxDistance)
            {
                return false;
            }
            Vector3 origin = transform.position;
            Vector3 size = terrainData.size;
            float step = Mathf.Max(0.05f, Mathf.Min(size.x, size.z) / Mathf.Max(1, terrainData.heightmapResolution - 1) * 0.5f);
            float end = Mathf.Min(maxDistance, enter + bounds.size.magnitude);
            float prevT = enter;
            float Above(float t)
            {
                Vector3 p = ray.GetPoint(t) - origin;
                return p.x < 0f || p.z < 0f || p.x > size.x || p.z > size.z ? float.MaxValue : p.y - terrainData.GetInterpolatedHeight(p.x / size.x, p.z / size.z);
            }
            float prev = Above(enter);
            if (prev <= 0f)
            {
                distance = enter;
                return true;
            }
            for (float t = enter + step; t <= end + step; t += step)
            {
                float cur = Above(t);
                if (cur <= 0f)
                {
                    float lo = prevT, hi = t;
                    for (int i = 0; i < 20; i++)
                    {
                        float mid = (lo + hi) * 0.5f;
                        if (Above(mid) > 0f)
                        {
                            lo = mid;
                        }
                        else
                        {
                            hi = mid;
                        }
                    }
                    distance = hi;
                    Vector3 p = ray.GetPoint(hi) - origin;
                    normal = terrainData.GetInterpolatedNormal(p.x / size.x, p.z / size.z);
                    return distance <= maxDistance;
                }
                prevT = t;
            }
            return false;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        public static bool queriesHitTriggers { get; set; } = true;

        internal static bool RayTriangle(Ray ray, Vector3 a, Vector3 b, Vector3 c, out float t)
        {
            t = 0f;
            Vector3 e1 = b - a, e2 = c - a, p = Vector3.Cross(ray.direction, e2);
            float det = Vector3.Dot(e1, p);
            if (Mathf.Abs(det) < 1e-9f)
            {
                return false;
            }
            float inv = 1f / det;
            Vector3 s = ray.origin - a;
            float u = Vector3.Dot(s, p) * inv;
            if (u < 0f || u > 1f)
            {
                return false;
            }
            Vector3 q = Vector3.Cross(s, e1);
            float v = Vector3.Dot(ray.direction, q) * inv;
            if (v < 0f || u + v > 1f)
            {
                return false;
            }
            t = Vector3.Dot(e2, q) * inv;
            return t >= 0f;
        }

        static List<RaycastHit> Cast(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction triggers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            bool hitTriggers = triggers == QueryTriggerInteraction.Collide || (triggers == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            foreach (Collider c in Engine.Live(Engine.s_colliders, false))
            {
                if (!c.m_enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !hitTriggers))
                {
                    continue;
                }
                if (c.Raycast(ray, out RaycastHit hit, maxDistance))
                {
                    hits.Add(hit);
                }
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = Cast(ray, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }
    }
}
