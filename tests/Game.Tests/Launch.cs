using System;
using System.Linq;
using System.Reflection;
using Assets.Scripts.GlobalScripts;
using Assets.Scripts.GlobalScripts.Broadcasting;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Starts the game afresh through the host: a new engine, a new shared broadcaster, the stored
    /// settings a test gives, then scene 0.
    /// </summary>
    internal static class Launch
    {
        public static Host Fresh(Action storedSettings = null)
        {
            Reset();
            storedSettings?.Invoke();
            var host = new Host();
            host.Start();
            return host;
        }

        /// <summary>A new engine and a new shared broadcaster, as a new launch has.</summary>
        public static void Reset()
        {
            Engine.Reset();
            typeof(Broadcaster).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(LeaderboardObject).GetField("LeaderboardObjectUpdatedEventHandler", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            StarSpawnerScript.Chance = 0;
        }

        /// <summary>A returning player at the main menu, with no dialog open.</summary>
        public static Host ToMenu(Action storedSettings = null)
        {
            var host = Fresh(() =>
            {
                PlayerPrefs.SetInt("FirstTime", 0);
                storedSettings?.Invoke();
            });
            host.Frames(30);
            return host;
        }

        /// <summary>A normal run, started from the menu.</summary>
        public static Host ToLevel(Action storedSettings = null)
        {
            var host = ToMenu(() =>
            {
                PlayerPrefs.SetInt("TutorialEnabled", 0);
                storedSettings?.Invoke();
            });
            host.Click("Play");
            host.Frames(3);
            return host;
        }

        public static int Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex; } }

        public static string DialogTitle
        {
            get { return ModalManager.Instance.IsADialogShowing ? ModalManager.Instance.Title.text : null; }
        }

        public static GameObject Find(string name)
        {
            return GameObject.Find(name) ?? GameObject.Find(name + "(Clone)");
        }

        public static string Text(string name)
        {
            return Find(name).GetComponent<Text>().text;
        }

        public static GameManager Manager { get { return GameManager.Instance; } }

        public static GameObject Hero { get { return Manager.Player.gameObject; } }

        /// <summary>A pooled section, placed ahead of the hero and enabled as the spawner does.</summary>
        public static GameObject Place(string section, float ahead = 2)
        {
            var go = Engine.SceneObjects().First(g => g.name == section + "(Clone)" && !g.activeSelf);
            go.transform.position = Hero.transform.position + new Vector3(ahead, 0, 0);
            go.SetActive(true);
            return go;
        }

        /// <summary>A pooled object, enabled at the hero as the game's droppers do.</summary>
        public static GameObject Pooled(Assets.Scripts.Enums.ObjectPoolType type)
        {
            var go = ObjectPoolingScript.Instance.GetObjectFromPool(type);
            go.SetActive(true);
            go.transform.position = Hero.transform.position;
            return go;
        }
    }
}
