// Stands in for Unity's orthographic Camera (screen/viewport/world conversions), Renderer,
// SpriteRenderer, Sprite, Texture2D (pixels kept, images not decoded), LayerMask, 2D raycasts
// against BoxCollider2D boxes, and OnTriggerEnter2D/OnTriggerExit2D when two colliders, one a
// trigger, start or stop overlapping (no other physics). Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        internal static readonly List<Camera> all = new List<Camera>();
        public bool orthographic = true;
        public float orthographicSize = 5;

        public Camera() { all.Add(this); }
        internal override void OnRemoved() => all.Remove(this);

        public static Camera main => all.FirstOrDefault(c => c.enabled && c.gameObject.InScene && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera"));
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => (float)Screen.width / Screen.height;

        // Viewport (0..1, z = distance along the view) to world, for an orthographic view.
        public Vector3 ViewportToWorldPoint(Vector3 v) => transform.position + transform.rotation *
            new Vector3((v.x - 0.5f) * 2 * orthographicSize * aspect, (v.y - 0.5f) * 2 * orthographicSize, v.z);
        /// <summary>
        /// Both directions always use the orthographic formulas, even when orthographic is false,
        /// and take the pixel size from the whole screen; Unity projects a perspective camera
        /// differently and honours the camera's viewport rect.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(local.x / (2 * orthographicSize * aspect) + 0.5f, local.y / (2 * orthographicSize) + 0.5f, local.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z);
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(ScreenToViewportPoint(p));
        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return base.bounds;
                Bounds local = sprite.bounds;
                // The size is scaled but never rotated, so a rotated sprite keeps its unrotated
                // box; Unity's renderer bounds grow to enclose the rotated sprite.
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(local.center),
                    new Vector3(Math.Abs(local.size.x * s.x), Math.Abs(local.size.y * s.y), Math.Abs(local.size.z * s.z)));
            }
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        /// <summary>In pixels from the rect's bottom-left corner.</summary>
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        /// <summary>A blank 100x100 placeholder (1x1 unit, centred), for art that is not here.</summary>
        public Sprite() : this(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), 100) { }

        Sprite(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            this.texture = texture;
            this.rect = rect;
            this.pivot = Vector2.Scale(pivot, rect.size);
            this.pixelsPerUnit = pixelsPerUnit;
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) =>
            new Sprite(texture, rect, pivot, pixelsPerUnit) { name = texture?.name ?? "" };

        public Bounds bounds => new Bounds((rect.size / 2 - pivot) / pixelsPerUnit, rect.size / pixelsPerUnit);
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        Color[] Pixels => pixels ??= Enumerable.Repeat(Color.white, width * height).ToArray();
        public Color GetPixel(int x, int y) => width == 0 || height == 0 ? default
            : Pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        public void Apply() { }

        /// <summary>Nothing is decoded; a PNG's header gives the size.</summary>
        public bool LoadImage(byte[] data)
        {
            pixels = null;
            if (data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            }
            // Any non-empty data gives true and leaves the texture white, even bytes that are no
            // image; Unity decodes PNG or JPG data and returns false for data it can't read.
            return data != null && data.Length > 0;
        }
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Workshop" };
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int NameToLayer(string name) => Array.IndexOf(names, name) is int i && i >= 0 && name != "" ? i : -1;
        public static int GetMask(params string[] layerNames) =>
            layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | 1 << l);
    }

    public class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> all = new List<Collider2D>();
        public Vector2 offset;
        public bool isTrigger;
        public Collider2D() { all.Add(this); }
        internal override void OnRemoved() => all.Remove(this);
        public virtual Bounds bounds => new Bounds(transform.TransformPoint(offset), Vector3.zero);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                // Rotation is ignored here too, so raycasts and trigger checks see every box
                // unrotated; Unity turns the box with its transform.
                return new Bounds(transform.TransformPoint(offset), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>The nearest active, enabled box on the layers hit by the ray; a box that contains
        /// the origin is hit at distance 0 (so a zero direction tests the point).</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var best = new RaycastHit2D { distance = float.PositiveInfinity };
            Vector2 dir = direction.normalized;
            foreach (var c in Collider2D.all)
            {
                if (!c.isLive || !c.gameObject.InScene || (layerMask & 1 << c.gameObject.layer) == 0) continue;
                Bounds b = c.bounds;
                float tMin = 0, tMax = distance;
                bool hit = true;
                for (int axis = 0; axis < 2 && hit; axis++)
                {
                    float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? dir.x : dir.y;
                    float lo = axis == 0 ? b.min.x : b.min.y, hi = axis == 0 ? b.max.x : b.max.y;
                    if (Math.Abs(d) < 1e-8f) { hit = o >= lo && o <= hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    tMin = Math.Max(tMin, Math.Min(t1, t2));
                    tMax = Math.Min(tMax, Math.Max(t1, t2));
                    hit = tMin <= tMax;
                }
                if (hit && tMin < best.distance)
                    best = new RaycastHit2D { collider = c, distance = tMin, point = origin + dir * tMin };
            }
            return best.collider != null ? best : default;
        }

        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        // Once a frame: live colliders whose boxes overlap, at least one of them a trigger, are told when they
        // start (OnTriggerEnter2D) and stop (OnTriggerExit2D) overlapping, each with the other collider.
        internal static void SendTriggers()
        {
            // Unlike Unity, no Rigidbody2D is needed, boxes that only touch at an edge count as
            // overlapping, and OnTriggerStay2D is never sent.
            var live = Collider2D.all.Where(c => c.isLive && c.gameObject.InScene).ToArray();
            var box = live.Select(c => c.bounds).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                    if ((live[i].isTrigger || live[j].isTrigger) && box[i].min.x <= box[j].max.x && box[j].min.x <= box[i].max.x
                        && box[i].min.y <= box[j].max.y && box[j].min.y <= box[i].max.y)
                        now.Add((live[i], live[j]));
            foreach (var p in now.Where(p => !touching.Contains(p)).ToArray()) { Send(p.Item1, p.Item2, "OnTriggerEnter2D"); Send(p.Item2, p.Item1, "OnTriggerEnter2D"); }
            foreach (var p in touching.Where(p => !now.Contains(p)).ToArray()) { Send(p.Item1, p.Item2, "OnTriggerExit2D"); Send(p.Item2, p.Item1, "OnTriggerExit2D"); }
            touching = now;
        }

        static void Send(Collider2D to, Collider2D other, string message)
        {
            if (to) foreach (var mb in to.GetComponents<MonoBehaviour>()) EngineLoop.CallWith(mb, message, other);
        }
    }
}
