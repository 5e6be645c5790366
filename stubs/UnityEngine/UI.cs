// Stand-in for the engine's UI, events, scene management and ads service (Unity's API, written from
// what the game calls). The ads service is never ready here; only a test's own call changes that.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { _listeners.Add(call); }
        public void RemoveAllListeners() { _listeners.Clear(); }

        /// <summary>Runs the listeners registered when the call starts, in order.</summary>
        public void Invoke()
        {
            foreach (var listener in _listeners.ToList()) listener?.Invoke();
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { _listeners.Add(call); }
        public void RemoveAllListeners() { _listeners.Clear(); }

        public void Invoke(T0 arg0)
        {
            foreach (var listener in _listeners.ToList()) listener?.Invoke(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1;
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool _isOn;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        /// <summary>A change raises onValueChanged.</summary>
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single, Additive
    }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        private static int _active = -1;

        /// <summary>Raised after a load, where the host builds the scene.</summary>
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return new Scene { buildIndex = _active }; }

        /// <summary>Destroys every root object not kept across loads, then raises sceneLoaded.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            foreach (var go in Engine.SceneObjects().Where(g => ReferenceEquals(g.transform.parent, null) && !g._kept))
                Object.Destroy(go);
            _active = sceneBuildIndex;
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }

        /// <summary>Loads at the next frame; isDone turns true then.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var load = new AsyncOperation { SceneIndex = sceneBuildIndex };
            Engine.PendingLoads.Add(load);
            return load;
        }

        internal static void Clear()
        {
            _active = -1;
            sceneLoaded = null;
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed, Skipped, Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    /// <summary>Ads service stand-in: never ready and every show fails, unless a test says otherwise.</summary>
    public static class Advertisement
    {
        private static bool _ready;
        private static ShowResult _result = ShowResult.Failed;

        public static bool IsReady() { return _ready; }

        public static void Show(string placementId, ShowOptions options)
        {
            options?.resultCallback?.Invoke(_ready ? _result : ShowResult.Failed);
        }

        /// <summary>For tests only: makes the service ready and chooses what a show reports.</summary>
        public static void SetReadyForTest(bool ready, ShowResult result)
        {
            _ready = ready;
            _result = result;
        }
    }
}
