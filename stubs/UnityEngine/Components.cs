// Stand-in for the engine's built-in components (Unity's UnityEngine API, written from what the game
// calls). Rendering, animation and audio keep state only; bodies move by their velocity, and
// contacts are not computed (the host delivers them).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        /// <summary>
        /// Here bounds are the rect's size in pixels, centred at the origin. Unity divides by the
        /// sprite's pixels per unit and offsets the centre by the pivot.
        /// </summary>
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width, rect.height, 0)); } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { rect = rect, name = "Sprite" };
        }
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset { get; set; }
    }

    public class Renderer : Component
    {
        private Material _material;
        public Material material { get { return _material ?? (_material = new Material()); } set { _material = value; } }
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        public string CurrentState { get; private set; }
        public void Play(string stateName) { CurrentState = stateName; }
        public void SetBool(string name, bool value) { _parameters[name] = value; }
        public bool GetBool(string name) { return _parameters.TryGetValue(name, out var v) && (bool)v; }
        public void SetFloat(string name, float value) { _parameters[name] = value; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>Plays nothing aloud: a sound counts as playing for its clip's length.</summary>
    public class AudioSource : Behaviour
    {
        private float _playingUntil = -1;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get { return loop && _playingUntil >= 0 || Time.time < _playingUntil; } }

        public void Play()
        {
            if (clip != null) _playingUntil = Time.time + clip.length;
        }
    }

    public class Rigidbody2D : Component
    {
        public Rigidbody2D() { Engine.Bodies.Add(this); }
        public Vector2 velocity { get; set; }
        /// <summary>
        /// Only stored: this stub applies no gravity, unlike Unity, which pulls each dynamic body
        /// down scaled by this value.
        /// </summary>
        public float gravityScale { get; set; } = 1;
        public bool isKinematic { get; set; }

        public void AddForce(Vector2 force)
        {
            // Acts as if the mass were 1; Unity's default force mode divides by the body's mass.
            velocity = velocity + force * Time.fixedDeltaTime;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public abstract Bounds bounds { get; }

        internal Vector3 Scale
        {
            get
            {
                var s = Vector3.one;
                for (var t = transform; t != null; t = t.parent)
                    s = new Vector3(s.x * System.Math.Abs(t.localScale.x), s.y * System.Math.Abs(t.localScale.y), 1);
                return s;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);

        public override Bounds bounds
        {
            get { return new Bounds(transform.position, new Vector3(size.x * Scale.x, size.y * Scale.y, 0)); }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        public override Bounds bounds
        {
            get { return new Bounds(transform.position, new Vector3(2 * radius * Scale.x, 2 * radius * Scale.y, 0)); }
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public static class Physics2D
    {
        private static readonly List<KeyValuePair<Collider2D, Collider2D>> _ignored = new List<KeyValuePair<Collider2D, Collider2D>>();

        /// <summary>Colliders whose bounds meet the circle.</summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            // The layer mask is ignored here, and each collider is tested by its bounding box.
            // Unity filters by layer and tests the collider's real shape.
            return Object.FindObjectsOfType<Collider2D>().Where(c =>
            {
                var b = c.bounds;
                float dx = System.Math.Max(b.min.x - point.x, System.Math.Max(0, point.x - b.max.x));
                float dy = System.Math.Max(b.min.y - point.y, System.Math.Max(0, point.y - b.max.y));
                return dx * dx + dy * dy <= radius * radius;
            }).ToArray();
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2)
        {
            _ignored.Add(new KeyValuePair<Collider2D, Collider2D>(collider1, collider2));
        }
    }

    public class Canvas : Behaviour
    {
        public string sortingLayerName { get; set; }
    }

    public class CanvasRenderer : Component
    {
        private Color _color = Color.white;
        public void SetColor(Color color) { _color = color; }
        public Color GetColor() { return _color; }
    }
}
