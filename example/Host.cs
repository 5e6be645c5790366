// The host: plays the engine's part for the game's scripts. It loads scene 0, runs frames, keeps the
// camera on the hero as the scene's camera rig would, and turns typed commands into taps, key
// presses, swipes, tilts and contacts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    public class Host
    {
        private GameObject _hero;

        /// <summary>The hero the scene spawned, held on to while the game re-tags it.</summary>
        private GameObject Hero
        {
            get
            {
                if (_hero == null) _hero = GameObject.FindGameObjectWithTag("Player");
                return _hero;
            }
        }

        public void Start()
        {
            Scenes.Install();
            SceneManager.LoadScene(0);
        }

        /// <summary>Runs one typed command and returns what it prints.</summary>
        public string Execute(string line)
        {
            var words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return string.Empty;
            string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
            switch (words[0])
            {
                case "frames":
                    Frames(int.Parse(argument));
                    return string.Empty;
                case "click":
                    return Click(argument) ? string.Empty : "no button or toggle " + argument + "\n";
                case "key":
                    Key((KeyCode)Enum.Parse(typeof(KeyCode), argument));
                    return string.Empty;
                case "swipe":
                    Swipe(argument == "up" ? Vector2.up : argument == "down" ? Vector2.down : Vector2.left);
                    return string.Empty;
                case "tap":
                    Tap();
                    return string.Empty;
                case "tilt":
                    Tilt(argument == "left" ? -0.5f : 0.5f);
                    return string.Empty;
                case "touch":
                case "leave":
                    var names = argument.Split(' ');
                    var pair = Pair(names[0], names.Length > 1 ? names[1] : null);
                    if (pair == null) return "nothing named " + argument + "\n";
                    if (words[0] == "touch") Touch(pair.Item1, pair.Item2);
                    else Leave(pair.Item1, pair.Item2);
                    return string.Empty;
                case "show":
                    return Show();
                case "look":
                    return Look(argument);
                case "quit":
                    Application.Quit();
                    return string.Empty;
                default:
                    return "commands: frames N, click NAME, key NAME, swipe up|down|left, tap, tilt left|right, touch NAME [OTHER], leave NAME [OTHER], show, look NAME, quit\n";
            }
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count && !Engine.QuitRequested; i++)
            {
                Engine.Step();
                var camera = GameObject.Find("Main Camera");
                var hero = Hero;
                if (camera != null && hero != null)
                    camera.transform.position = new Vector3(hero.transform.position.x, camera.transform.position.y, 0);
            }
        }

        /// <summary>Taps the button, or flips the toggle, whose object name or label is name; the open dialog's first.</summary>
        public bool Click(string name)
        {
            var buttons = Object.FindObjectsOfType<Selectable>()
                .Where(s => s.name == name || s.GetComponentsInChildren<Text>().Any(t => t.text == name))
                .OrderBy(s => s.GetComponentInParent<BringModalToFrontScript>() == null).ToList();
            var selected = buttons.FirstOrDefault();
            if (selected is Button button)
            {
                if (button.interactable) button.onClick.Invoke();
                return true;
            }
            if (selected is Toggle toggle)
            {
                toggle.isOn = !toggle.isOn;
                return true;
            }
            return false;
        }

        /// <summary>Presses the key for one frame.</summary>
        public void Key(KeyCode key)
        {
            Input.Press(key);
            Frames(1);
        }

        /// <summary>
        /// A finger goes down mid-screen, moves past a tenth of the screen in the direction over a few
        /// frames (longer than a tap), and lifts; the engine reports the first touch as the mouse too.
        /// </summary>
        public void Swipe(Vector2 direction)
        {
            var start = new Vector2(Screen.width / 2f, Screen.height / 2f);
            Finger(TouchPhase.Began, start);
            for (int i = 1; i <= 5; i++) Finger(TouchPhase.Moved, start + direction * (Screen.width * 0.04f * i));
            Finger(TouchPhase.Ended, start + direction * (Screen.width * 0.2f));
        }

        /// <summary>A touch that begins and ends one frame later, within 0.08 s.</summary>
        public void Tap()
        {
            var middle = new Vector2(Screen.width / 2f, Screen.height / 2f);
            Finger(TouchPhase.Began, middle);
            Finger(TouchPhase.Ended, middle);
        }

        private void Finger(TouchPhase phase, Vector2 position)
        {
            Input.Touches.Add(new Touch { phase = phase, position = position });
            Input.mousePosition = position;
            Frames(1);
            Input.Touches.Clear();
        }

        /// <summary>The accelerometer's x at the value for one frame.</summary>
        public void Tilt(float x)
        {
            Input.acceleration = new Vector3(x, 0, 0);
            Frames(1);
            Input.acceleration = Vector3.zero;
        }

        /// <summary>
        /// The object called name and the other, the hero by default, touch (of several so called, the two
        /// nearest each other): both get OnTriggerEnter2D when either collider is a trigger, else OnCollisionEnter2D.
        /// </summary>
        public bool Touch(string name, string other = null)
        {
            var pair = Pair(name, other);
            if (pair != null) Touch(pair.Item1, pair.Item2);
            return pair != null;
        }

        public void Touch(GameObject first, GameObject second)
        {
            Collider2D a = first.GetComponent<Collider2D>(), b = second.GetComponent<Collider2D>();
            if (a != null && a.isTrigger || b != null && b.isTrigger)
            {
                first.SendMessage("OnTriggerEnter2D", b);
                second.SendMessage("OnTriggerEnter2D", a);
            }
            else
            {
                first.SendMessage("OnCollisionEnter2D", new Collision2D { collider = b });
                second.SendMessage("OnCollisionEnter2D", new Collision2D { collider = a });
            }
        }

        /// <summary>The two stop touching: both get OnTriggerExit2D.</summary>
        public void Leave(GameObject first, GameObject second)
        {
            first.SendMessage("OnTriggerExit2D", second.GetComponent<Collider2D>());
            second.SendMessage("OnTriggerExit2D", first.GetComponent<Collider2D>());
        }

        private static IEnumerable<GameObject> Named(string name)
        {
            return Engine.SceneObjects().Where(g => g.activeInHierarchy && (g.name == name || g.name == name + "(Clone)"));
        }

        /// <summary>Of the objects called name and those called other (the hero if none is named), the two nearest each other.</summary>
        private Tuple<GameObject, GameObject> Pair(string name, string other)
        {
            var others = other == null ? new[] { Hero }.Where(h => h != null) : Named(other);
            return (from a in Named(name)
                    from b in others
                    where a != b
                    orderby (a.transform.position - b.transform.position).magnitude
                    select Tuple.Create(a, b)).FirstOrDefault();
        }

        /// <summary>The build index, the open dialog with its buttons, and the visible texts.</summary>
        public string Show()
        {
            var text = new StringBuilder();
            text.AppendLine("scene " + SceneManager.GetActiveScene().buildIndex);
            var modal = ModalManager.Instance;
            if (modal != null && modal.IsADialogShowing)
            {
                text.AppendLine("dialog: " + modal.Title.text + " - " + modal.Description.text);
                var buttons = new[] { modal.Button1, modal.Button2, modal.Button3 }.Where(b => b.gameObject.activeInHierarchy);
                text.AppendLine("  buttons: " + string.Join(" | ", buttons.Select(b => b.GetComponentInChildren<Text>().text)));
            }
            foreach (var label in Object.FindObjectsOfType<Text>().Where(t => t.text != string.Empty && t.GetComponentInParent<BringModalToFrontScript>() == null))
                text.AppendLine(label.GetComponentInParent<Selectable>() != null ? "  [" + label.text + "]" : "  " + label.name + ": " + label.text.Replace("\n", " "));
            foreach (var toggle in Object.FindObjectsOfType<Toggle>())
                text.AppendLine("  " + toggle.name + ": " + (toggle.isOn ? "on" : "off"));
            return text.ToString();
        }

        /// <summary>
        /// Where the active object called name is (the one nearest the hero, if several) and what a player
        /// sees and hears of it: sprites, images, scrolled textures and sounds.
        /// </summary>
        public string Look(string name)
        {
            var found = Named(name);
            if (Hero != null) found = found.OrderBy(g => (g.transform.position - Hero.transform.position).magnitude);
            var go = found.FirstOrDefault();
            if (go == null) return "nothing named " + name + "\n";
            var text = new StringBuilder();
            text.AppendLine(go.name + " at " + go.transform.position + ", rotated " + go.transform.rotation.eulerAngles.z.ToString("F0"));
            foreach (var sprite in go.GetComponents<SpriteRenderer>())
                text.AppendLine("  sprite " + sprite.sprite?.name + ", alpha " + sprite.color.a.ToString("F2") + ", order " + sprite.sortingOrder);
            foreach (var image in go.GetComponents<Image>())
                text.AppendLine("  image " + image.sprite?.name + ", alpha " + image.color.a.ToString("F2") + ", fill " + image.fillAmount.ToString("F2"));
            foreach (var renderer in go.GetComponents<Renderer>())
                text.AppendLine("  texture offset " + renderer.material.mainTextureOffset);
            foreach (var source in go.GetComponents<AudioSource>())
                text.AppendLine("  sound " + source.clip?.name + (source.isPlaying ? ", playing" : ", stopped") + (source.mute ? ", muted" : string.Empty));
            return text.ToString();
        }
    }
}
