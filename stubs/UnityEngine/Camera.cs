// Stand-in for Unity's Camera, Screen, Ray, RaycastHit, Collider/BoxCollider, Physics and LayerMask (no renderer; projections are plain math).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 720; } }
        /// <summary>
        /// The screen is fixed at 720 by 1280 pixels here, whereas Unity reports the real display
        /// size; a camera's aspect, pixelWidth and pixelHeight follow from these numbers.
        /// </summary>
        public static int height { get { return 1280; } }
        public static int sleepTimeout { get; set; }
    }

    public class Camera : Behaviour
    {
        static readonly List<Camera> all = new List<Camera>();

        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float depth;
        public int cullingMask = -1;

        public Camera() { all.Add(this); }

        // Enabled cameras on active objects, by depth.
        public static Camera[] allCameras
        {
            get
            {
                all.RemoveAll(c => c == null);
                List<Camera> list = all.FindAll(c => c.enabled && !c.gameObject.template && c.gameObject.activeInHierarchy);
                list.Sort((a, b) => a.depth.CompareTo(b.depth));
                return list.ToArray();
            }
        }

        public static Camera main
        {
            get { return Array.Find(allCameras, c => c.gameObject.tag == "MainCamera"); }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        // Half height of the view at distance z in front of the camera.
        float HalfHeight(float z)
        {
            return orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float h = HalfHeight(v.z);
            Vector3 local = new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = HalfHeight(local.z);
            return new Vector3(local.x / (2f * h * aspect) + 0.5f, local.y / (2f * h) + 0.5f, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            return ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Ray ScreenPointToRay(Vector3 s)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
            if (orthographic) return new Ray(origin, transform.rotation * Vector3.forward);
            return new Ray(origin, origin - transform.position);
        }
    }

    public struct Ray
    {
        Vector3 dir;
        public Vector3 origin { get; set; }
        public Vector3 direction { get { return dir; } set { dir = value.normalized; } }
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
        public Vector3 GetPoint(float distance) { return origin + dir * distance; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public class Collider : Component
    {
        internal static readonly List<Collider> all = new List<Collider>();
        public bool enabled { get; set; } = true;
        public Collider() { all.Add(this); }

        // Distance along the ray to this collider, or -1 when missed.
        internal virtual float Intersect(Ray ray) { return -1f; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override float Intersect(Ray ray)
        {
            // Slab test in the box's local space.
            Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { size.x * 0.5f, size.y * 0.5f, size.z * 0.5f };
            for (int i = 0; i < 3; i++)
            {
                float h = Math.Abs(hs[i]);
                if (Math.Abs(ds[i]) < 1e-12f)
                {
                    if (os[i] < -h || os[i] > h) return -1f;
                    continue;
                }
                float t1 = (-h - os[i]) / ds[i], t2 = (h - os[i]) / ds[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            if (tmax < Math.Max(tmin, 0f)) return -1f;
            // A ray that starts inside the box has tmin below 0 and tmax above 0, so it hits at
            // distance 0 here, while Unity's Physics.Raycast does not detect a collider that the
            // ray starts inside.
            float t = Math.Max(tmin, 0f);
            return Vector3.Distance(ray.origin, transform.TransformPoint(o + d * t + center));
        }
    }

    public static class Physics
    {
        const int IgnoreRaycastLayer = 2;

        // Nearest enabled collider on an active object outside the Ignore Raycast layer.
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit();
            float best = float.PositiveInfinity;
            Collider.all.RemoveAll(c => c == null);
            foreach (Collider c in Collider.all)
            {
                if (!c.enabled || c.gameObject.template || !c.gameObject.activeInHierarchy || c.gameObject.layer == IgnoreRaycastLayer) continue;
                float d = c.Intersect(ray);
                if (d >= 0f && d < best)
                {
                    best = d;
                    hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
                }
            }
            return hit.collider != null;
        }
    }

    public struct LayerMask
    {
        // Unity's built-in layers plus the game's user layers (from 8), which scene files use as layer=N.
        static readonly string[] names =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "CamMain", "CamEffect", "CamUI", "CamTd2k", "CamLoading",
        };

        public static int NameToLayer(string layerName) { return layerName == null ? -1 : Array.IndexOf(names, layerName); }
    }
}
