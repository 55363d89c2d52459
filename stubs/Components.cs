// Stand-in for the game engine's rendering, media and 2D physics components (UnityEngine 4.x).
// Nothing is drawn or played: each keeps the state the scripts read back. Physics is boxes only:
// ray casts and trigger overlaps.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Texture : Object
    {
        public FilterMode filterMode;
    }

    public class Texture2D : Texture { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
    }

    public class Font : Object
    {
        public Material material;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class Renderer : Component
    {
        internal static readonly List<Renderer> all = new List<Renderer>();
        public bool enabled = true;
        Material materialField;
        public string sortingLayerName;
        public int sortingOrder;
        public Material material { get { return materialField ?? (materialField = new Material()); } set { materialField = value; } }

        /// <summary>Whether the object stood inside an enabled camera's view at the end of the last frame.</summary>
        [NonSerialized] public bool isVisible;

        internal static void UpdateVisibility()
        {
            Camera[] cams = Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
            foreach (Renderer r in all)
                r.isVisible = r.enabled && r.gameObject.activeInHierarchy && cams.Any(c => c.Sees(r.transform.position));
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
    }

    /// <summary>An orthographic camera looking down the z axis from its world position.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Color backgroundColor;

        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
        }

        float halfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * halfWidth, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
        }

        internal bool Sees(Vector3 p)
        {
            Vector3 c = transform.position;
            return Math.Abs(p.x - c.x) <= halfWidth && Math.Abs(p.y - c.y) <= orthographicSize;
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1;

        /// <summary>Nothing is animated here.</summary>
        public void Play(int stateNameHash) { }

        /// <summary>A hash that is the same on every run (FNV-1a).</summary>
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            return (int)h;
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Rigidbody2D : Component { }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    struct Box
    {
        public float left, bottom, right, top;
        public bool Overlaps(Box o) { return left <= o.right && right >= o.left && bottom <= o.top && top >= o.bottom; }
    }

    /// <summary>A box around the object's world position plus center, scaled by the object's scale.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 center;
        public Vector2 size = new Vector2(1, 1);

        internal Box Rect()
        {
            Vector3 s = transform.lossyScale, p = transform.position;
            float x = p.x + center.x * s.x, y = p.y + center.y * s.y, w = size.x * s.x / 2, h = size.y * s.y / 2;
            return new Box { left = x - w, right = x + w, bottom = y - h, top = y + h };
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
    }

    public static class Physics2D
    {
        /// <summary>The nearest enabled box of an active object on a layer in the mask; a ray that starts inside a box hits it at its start.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            float length = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
            Vector2 d = direction / length;
            var hit = new RaycastHit2D();
            float best = float.MaxValue;
            foreach (BoxCollider2D box in Engine.boxes)
            {
                if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0 || !box.gameObject.activeInHierarchy) continue;
                Box r = box.Rect();
                float near = 0, far = distance;
                if (!Slab(origin.x, d.x, r.left, r.right, ref near, ref far) || !Slab(origin.y, d.y, r.bottom, r.top, ref near, ref far)) continue;
                if (near < best)
                {
                    best = near;
                    hit = new RaycastHit2D { collider = box, point = origin + d * near };
                }
            }
            return hit;
        }

        static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
        {
            if (d == 0) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }
    }
}
