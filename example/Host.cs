// The host: plays the engine's part for the game's scripts. It loads scene 0, runs frames, keeps the
// camera on the hero as the scene's camera rig would, and turns typed commands into taps, key
// presses and contacts.
using System;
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
                case "touch":
                    var names = argument.Split(' ');
                    return Touch(names[0], names.Length > 1 ? names[1] : null) ? string.Empty : "nothing named " + argument + "\n";
                case "leave":
                    var left = argument.Split(' ');
                    var first = Nearest(left[0], null);
                    var second = left.Length > 1 ? Nearest(left[1], null) : GameObject.FindGameObjectWithTag("Player");
                    if (first == null || second == null) return "nothing named " + argument + "\n";
                    Leave(first, second);
                    return string.Empty;
                case "show":
                    return Show();
                case "quit":
                    Application.Quit();
                    return string.Empty;
                default:
                    return "commands: frames N, click NAME, key NAME, touch NAME [OTHER], leave NAME [OTHER], show, quit\n";
            }
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count && !Engine.QuitRequested; i++)
            {
                Engine.Step();
                var camera = GameObject.Find("Main Camera");
                var hero = GameObject.FindGameObjectWithTag("Player");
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
        /// The object called name (the one nearest to the other, if several) and the other, the hero by
        /// default, touch: both get OnTriggerEnter2D when either collider is a trigger, else OnCollisionEnter2D.
        /// </summary>
        public bool Touch(string name, string other = null)
        {
            var second = other == null ? GameObject.FindGameObjectWithTag("Player") : Nearest(other, null);
            var first = Nearest(name, second);
            if (first == null || second == null) return false;
            Touch(first, second);
            return true;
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

        private static GameObject Nearest(string name, GameObject to)
        {
            var found = Engine.SceneObjects().Where(g => g.activeInHierarchy && (g.name == name || g.name == name + "(Clone)"));
            if (to != null) found = found.OrderBy(g => (g.transform.position - to.transform.position).magnitude);
            return found.FirstOrDefault();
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
    }
}
