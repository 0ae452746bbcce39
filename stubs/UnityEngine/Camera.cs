// Stand-in for UnityEngine.Camera (Unity engine): perspective/orthographic projection between world, screen and viewport.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public delegate void CameraCallback(Camera cam);

        public static CameraCallback onPreCull;
        public static CameraCallback onPreRender;
        public static CameraCallback onPostRender;

        float m_aspect = -1f;

        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public int pixelWidth => (int)(Screen.width * rect.width);
        public int pixelHeight => (int)(Screen.height * rect.height);
        public Rect pixelRect => new Rect(Screen.width * rect.x, Screen.height * rect.y, pixelWidth, pixelHeight);
        public float aspect { get => m_aspect > 0f ? m_aspect : (float)pixelWidth / pixelHeight; set => m_aspect = value; }

        /// <summary>
        /// When no active camera has the MainCamera tag, this returns the first active camera,
        /// while Unity returns null in that case.
        /// </summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in Engine.Live(Engine.s_cameras, false))
                {
                    if (!c.isActiveAndEnabled)
                    {
                        continue;
                    }
                    if (c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                    first ??= c;
                }
                return first;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (Camera c in Engine.Live(Engine.s_cameras, false))
                {
                    if (c.isActiveAndEnabled)
                    {
                        list.Add(c);
                    }
                }
                return list.ToArray();
            }
        }

        public Matrix4x4 worldToCameraMatrix => Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (orthographic)
                {
                    float w = orthographicSize * aspect;
                    return Matrix4x4.Ortho(-w, w, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
                }
                return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
            }
        }

        float TanHalf => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hx, hy;
            if (orthographic)
            {
                hy = orthographicSize;
                hx = hy * aspect;
            }
            else
            {
                float z = Mathf.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
                hy = z * TanHalf;
                hx = hy * aspect;
            }
            return new Vector3(local.x / hx * 0.5f + 0.5f, local.y / hy * 0.5f + 0.5f, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            Rect r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float nx = position.x * 2f - 1f, ny = position.y * 2f - 1f;
            float hy = orthographic ? orthographicSize : position.z * TanHalf;
            Vector3 local = new Vector3(nx * hy * aspect, ny * hy, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }

        public Ray ScreenPointToRay(Vector3 pos) => ViewportPointToRay(ScreenToViewportPoint(pos));

        public Ray ViewportPointToRay(Vector3 pos)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane));
            if (orthographic)
            {
                return new Ray(origin, transform.forward);
            }
            return new Ray(origin, origin - transform.position);
        }
    }
}
