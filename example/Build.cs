// The host's building blocks: what the engine's editor would hold as scene objects, prefabs and
// inspector wiring. Sprites are blank placeholders.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Each factory returns the object or component it made, so scene setup can chain calls and
    /// keep references for wiring.
    /// </summary>
    internal static class Build
    {
        /// <summary>A new object, under parent when given; roots start inactive until the scene is wired.</summary>
        public static GameObject Obj(string name, GameObject parent = null, string tag = null, bool active = true)
        {
            var go = new GameObject(name);
            // A child keeps the active state its parent gives it, while a root is switched off at
            // once; the caller must activate it once wiring is done.
            if (parent != null) go.transform.parent = parent.transform;
            else go.SetActive(false);
            if (tag != null) go.tag = tag;
            // The active flag is used only for children: Obj("Hud", null, active: true) still
            // yields an inactive root.
            if (parent != null && !active) go.SetActive(false);
            return go;
        }

        public static GameObject At(this GameObject go, float x, float y)
        {
            // The position is local to the parent and z is forced to 0.
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        public static Sprite Blank(string name)
        {
            // Every call makes a new 1×1 texture with a centred pivot.
            var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        public static SpriteRenderer Renderer(GameObject go, string sprite = null)
        {
            var renderer = go.AddComponent<SpriteRenderer>();
            // With no sprite name given, the sprite takes the object's name, so an object "Coin"
            // shows sprite "Coin" in Host.Look.
            renderer.sprite = Blank(sprite ?? go.name);
            return renderer;
        }

        public static BoxCollider2D Box(GameObject go, float width, float height, bool trigger)
        {
            var box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(width, height);
            box.isTrigger = trigger;
            return box;
        }

        public static Rigidbody2D Body(GameObject go)
        {
            return go.AddComponent<Rigidbody2D>();
        }

        public static Text Label(string name, GameObject parent, string text = "")
        {
            var label = Obj(name, parent).AddComponent<Text>();
            label.text = text;
            return label;
        }

        public static Image Picture(string name, GameObject parent)
        {
            return Obj(name, parent).AddComponent<Image>();
        }

        /// <summary>A button with an image and a child "Text" holding its label.</summary>
        public static Button Button(string name, GameObject parent, string label)
        {
            var go = Obj(name, parent);
            go.AddComponent<Image>();
            go.AddComponent<CanvasRenderer>();
            // The child Text lets Host.Click find the button by its label, and lets Host.Show
            // print it in brackets.
            Label("Text", go, label);
            return go.AddComponent<Button>();
        }

        public static Toggle Toggle(string name, GameObject parent, string label)
        {
            var go = Obj(name, parent);
            Label("Label", go, label);
            return go.AddComponent<Toggle>();
        }

        /// <summary>Sets a private [SerializeField] field, as the inspector does.</summary>
        public static void Set(object target, string field, object value)
        {
            // The field is looked up on the runtime type, so private fields declared in a base
            // class are not found. An unknown name makes GetField return null and SetValue throw
            // NullReferenceException.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }
    }
}
