// A plain stand-in of the Unity engine, not the engine itself: time, input, saved preferences,
// layers, the application and scene loading.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static double _time, _unscaled;

        public static float timeScale = 1;

        public static float deltaTime => Engine.Step * timeScale;
    }

    public enum KeyCode
    {
        Return = 13,
        Space = 32
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);

        /// <summary>The key goes down in the next frame.</summary>
        public static void Press(KeyCode key) => _down.Add(key);
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static bool HasKey(string key) => _values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => _values.GetValueOrDefault(key) is int value ? value : defaultValue;
        public static void SetInt(string key, int value) => _values[key] = value;
        public static string GetString(string key, string defaultValue = "") => _values.GetValueOrDefault(key) as string ?? defaultValue;
        public static void SetString(string key, string value) => _values[key] = value;
        public static void DeleteKey(string key) => _values.Remove(key);
        public static void DeleteAll() => _values.Clear();
    }

    public static class Application
    {
        public static event Action quitting;

        /// <summary>The player has no process of its own here: whoever runs it ends on quitting.</summary>
        public static void Quit() => quitting?.Invoke();
    }

    public static class LayerMask
    {
        /// <summary>The project's layer names by number, as its tag manager settings hold them.</summary>
        public static readonly List<string> layers = new List<string> { "Default" };

        public static int NameToLayer(string layerName) => layers.IndexOf(layerName);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        private static Scene _active;

        /// <summary>What the scene files would hold: a builder for each scene's name, given by the start.</summary>
        public static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();

        public static Scene GetActiveScene() => _active;

        public static void LoadScene(string sceneName)
        {
            // Old roots are destroyed and the new scene is built and woken before this call
            // returns, unlike Unity, where LoadScene only completes in the next frame.
            foreach (var root in Engine._roots.Where(t => !t.gameObject._keep).ToList())
            {
                Engine.Kill(root.gameObject);
            }
            _active.name = sceneName;
            sceneBuilders[sceneName]();
            Engine.Awake(Engine._roots.Where(t => !t.gameObject._keep));
            Engine.Flush();
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> _calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => _calls.Add(call);

        public void RemoveAllListeners() => _calls.Clear();

        public void Invoke()
        {
            foreach (var call in _calls.ToList())
            {
                Engine.Try(() => { call(); return true; });
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Button : Component
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();

        internal override string Shown => $"Button {(interactable ? "interactable" : "off")}";
    }

    public class Image : Component
    {
        public Sprite sprite;
        public Color color = Color.white;

        internal override string Shown => $"Image {sprite?.name} {color}";
    }

    public class Slider : Component
    {
        private float _value;

        public float minValue, maxValue = 1;
        public UnityEvent onValueChanged = new UnityEvent();

        /// <summary>
        /// The setter only clamps to minValue..maxValue and never invokes onValueChanged, unlike
        /// Unity's Slider, which sends that event when the value changes.
        /// </summary>
        public float value { get => _value; set => _value = Math.Clamp(value, minValue, maxValue); }

        internal override string Shown => $"Slider {value}";
    }

    public class InputField : Component
    {
        public string text = "";

        internal override string Shown => $"InputField '{text}'";
    }
}
