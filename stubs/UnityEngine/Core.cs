// A plain stand-in of the Unity engine, not the engine itself: objects, components, the hierarchy
// and the frame loop, doing for the scripts only what the engine does for them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class Object
    {
        internal bool _destroyed;

        public virtual string name { get; set; }

        internal virtual bool Alive => !_destroyed;

        public static implicit operator bool(Object o) => o != null && o.Alive;

        public static void Destroy(Object obj) => Engine._doomed.Add(obj);

        /// <summary>
        /// Only a GameObject passes the cast; a component throws here, where Unity keeps the
        /// component's GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target)._keep = true;

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.All().SelectMany(g => g._components.OfType<T>()).ToArray();

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var clone = Clone(original, parent, map);
            foreach (var copy in map.Values.OfType<Component>())
            {
                foreach (var field in copy.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (field.GetValue(copy) is Object value && map.TryGetValue(value, out var mapped))
                    {
                        field.SetValue(copy, mapped);
                    }
                }
            }
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Engine.Awake(new[] { clone.transform });
            return clone;
        }

        private static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(original.name, parent) { layer = original.layer };
            clone.SetActive(original.activeSelf);
            map[original] = clone;
            foreach (var component in original._components)
            {
                var copy = component is Transform ? clone.transform : component.Copy(clone);
                map[component] = copy;
            }
            clone.transform.localPosition = original.transform.localPosition;
            clone.transform.localScale = original.transform.localScale;
            foreach (var child in original.transform._children)
            {
                Clone(child.gameObject, clone.transform, map);
            }
            return clone;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _keep;
        private bool _active = true;

        public int layer;

        /// <summary>A new object at the top of the active scene, or under the given parent.</summary>
        public GameObject(string name, Transform parent = null)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            transform.SetParent(parent);
        }

        public Transform transform { get; }

        public bool activeSelf => _active;

        /// <summary>
        /// Only the flag changes; no OnEnable or OnDisable is sent, as Unity would send them.
        /// </summary>
        public void SetActive(bool value) => _active = value;

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// No Awake is sent on adding, unlike Unity, which calls it at once on an active object;
        /// Start comes with the next Frame.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { _gameObject = this };
            _components.Add(component);
            return component;
        }

        /// <summary>
        /// Matches whole names only; Unity also takes paths with slashes.
        /// </summary>
        public static GameObject Find(string name) => Engine.All().FirstOrDefault(g => g.name == name);
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;

        public Transform transform => _gameObject.transform;

        public override string name { get => _gameObject.name; set => _gameObject.name = value; }

        internal override bool Alive => !_destroyed && _gameObject;

        /// <summary>What the text screen shows of this component; null shows nothing.</summary>
        internal virtual string Shown => null;

        internal Component Copy(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy._gameObject = owner;
            owner._components.Add(copy);
            return copy;
        }

        public T GetComponent<T>() => _gameObject.GetComponent<T>();

        /// <summary>
        /// Inactive children are searched too, where Unity's default skips them.
        /// </summary>
        public T GetComponentInChildren<T>() where T : class =>
            GetComponent<T>() ?? transform._children.Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        public T GetComponentInParent<T>() where T : class => GetComponent<T>() ?? transform.parent?.GetComponentInParent<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent { get; private set; }

        /// <summary>The parent's position plus the local offset.</summary>
        public Vector3 position
        {
            // Parent rotation and scale are ignored, where Unity applies both.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        private List<Transform> Siblings => parent?._children ?? Engine._roots;

        /// <summary>
        /// The local position is kept, so the world position moves with the new parent; Unity's
        /// SetParent keeps the world position by default.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Siblings.Remove(this);
            parent = newParent;
            Siblings.Add(this);
        }

        public void SetSiblingIndex(int index)
        {
            Siblings.Remove(this);
            Siblings.Insert(index, this);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool _started;

        public void Invoke(string methodName, float time) => Engine._invokes.Add((this, methodName, Time._time + time));

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { _owner = this, _routine = routine, _frame = Engine._frame };
            if (Engine.Try(routine.MoveNext))
            {
                Engine._coroutines.Add(coroutine);
            }
            return coroutine;
        }

        internal override string Shown
        {
            get
            {
                var own = GetType().GetMembers().Where(m => m.DeclaringType.Assembly != typeof(Object).Assembly);
                var values = own.OfType<FieldInfo>().Select(f => (f.Name, f.GetValue(this)))
                    .Concat(own.OfType<PropertyInfo>().Select(p => (p.Name, p.GetValue(this))));
                return GetType().Name + string.Concat(values.Select(v => $" {v.Item1}={(v.Item2 is Object o ? o.name : v.Item2)}"));
            }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _routine;
        internal int _frame;
    }

    public class WaitForEndOfFrame
    {
    }

    public class WaitForSecondsRealtime
    {
        internal readonly double _until;

        public WaitForSecondsRealtime(float time) => _until = Time._unscaled + time;
    }

    /// <summary>The stand-in's player loop and text screen, run by the start.</summary>
    public static class Engine
    {
        public const float Step = 1f / 60;

        internal static readonly List<Transform> _roots = new List<Transform>();
        internal static readonly List<Object> _doomed = new List<Object>();
        internal static readonly List<(MonoBehaviour owner, string method, double due)> _invokes = new List<(MonoBehaviour, string, double)>();
        internal static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();
        internal static int _frame;

        /// <summary>Takes an object out of the scene: a prefab, which gets no messages and is not found.</summary>
        public static GameObject Prefab(GameObject gameObject)
        {
            _roots.Remove(gameObject.transform);
            return gameObject;
        }

        public static void Frame()
        {
            _frame++;
            Time._unscaled += Step;
            Time._time += Step * Time.timeScale;
            foreach (var behaviour in Behaviours().Where(b => !b._started))
            {
                behaviour._started = true;
                Send(behaviour, "Start");
            }
            Triggers();
            foreach (var behaviour in Behaviours().Where(b => b._started))
            {
                Send(behaviour, "Update");
            }
            foreach (var invoke in _invokes.Where(i => i.due <= Time._time + 1e-6).ToList())
            {
                _invokes.Remove(invoke);
                if (invoke.owner)
                {
                    Send(invoke.owner, invoke.method);
                }
            }
            foreach (var coroutine in _coroutines.ToList())
            {
                // A coroutine stops only when its owner is destroyed; Unity also stops it when the
                // object is deactivated.
                if (!coroutine._owner)
                {
                    _coroutines.Remove(coroutine);
                }
                else if (coroutine._frame < _frame
                    && !(coroutine._routine.Current is WaitForSecondsRealtime wait && Time._unscaled + 1e-6 < wait._until))
                {
                    coroutine._frame = _frame;
                    if (!Try(coroutine._routine.MoveNext))
                    {
                        _coroutines.Remove(coroutine);
                    }
                }
            }
            var objects = All();
            var camera = objects.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
            foreach (var renderer in objects.Select(g => g.GetComponent<Renderer>()).Where(r => r != null && !r._invisible))
            {
                // Only passing behind the camera's z counts, and only once per renderer; Unity
                // tests the view and sends OnBecameVisible too.
                if (camera != null && renderer.transform.position.z < camera.transform.position.z)
                {
                    renderer._invisible = true;
                    SendAll(renderer.gameObject, "OnBecameInvisible");
                }
            }
            Input._down.Clear();
            Flush();
        }

        private static void Triggers()
        {
            var colliders = All().SelectMany(g => g._components.OfType<Collider>()).ToList();
            foreach (var trigger in colliders.Where(c => c.isTrigger))
            {
                // Only trigger against non-trigger pairs are tested, with no Rigidbody needed,
                // unlike Unity.
                foreach (var other in colliders.Where(c => !c.isTrigger))
                {
                    var overlap = Vector3.Distance(trigger.transform.position, other.transform.position) < trigger.radius + other.radius;
                    if (!overlap)
                    {
                        // Separating only forgets the pair, so it can enter again; no
                        // OnTriggerExit is sent, unlike Unity.
                        _touching.Remove((trigger, other));
                    }
                    else if (_touching.Add((trigger, other)))
                    {
                        SendAll(trigger.gameObject, "OnTriggerEnter", other);
                        SendAll(other.gameObject, "OnTriggerEnter", trigger);
                    }
                }
            }
        }

        internal static void Flush()
        {
            foreach (var obj in _doomed.ToList())
            {
                _doomed.Remove(obj);
                if (obj is GameObject gameObject && gameObject)
                {
                    Kill(gameObject);
                }
                obj._destroyed = true;
            }
        }

        /// <summary>Destroys an object with its children at once, each behaviour's OnDestroy called.</summary>
        internal static void Kill(GameObject gameObject)
        {
            foreach (var child in gameObject.transform._children.ToList())
            {
                Kill(child.gameObject);
            }
            SendAll(gameObject, "OnDestroy");
            gameObject._destroyed = true;
            (gameObject.transform.parent?._children ?? _roots).Remove(gameObject.transform);
        }

        internal static void Awake(IEnumerable<Transform> roots)
        {
            foreach (var (gameObject, _) in Tree(false, roots.ToList()))
            {
                SendAll(gameObject, "Awake");
            }
        }

        internal static List<GameObject> All() => Tree(true).Select(x => x.gameObject).ToList();

        /// <summary>The objects below the given roots (the scene's by default) in hierarchy order, with their depth.</summary>
        private static List<(GameObject gameObject, int depth)> Tree(bool activeOnly, List<Transform> roots = null)
        {
            var list = new List<(GameObject, int)>();
            void Add(List<Transform> level, int depth)
            {
                foreach (var t in level.Where(t => t.gameObject.activeSelf || !activeOnly).ToList())
                {
                    list.Add((t.gameObject, depth));
                    Add(t._children, depth + 1);
                }
            }
            Add(roots ?? _roots, 0);
            return list;
        }

        private static List<MonoBehaviour> Behaviours() => All().SelectMany(g => g._components.OfType<MonoBehaviour>()).ToList();

        private static void SendAll(GameObject gameObject, string message, params object[] args)
        {
            foreach (var behaviour in gameObject._components.OfType<MonoBehaviour>().ToList())
            {
                Send(behaviour, message, args);
            }
        }

        /// <summary>Calls the behaviour's method of that name, private or public, as the engine's messages do.</summary>
        private static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            var method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null && behaviour && behaviour.gameObject.activeSelf)
            {
                Try(() =>
                {
                    method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : args);
                    return true;
                });
            }
        }

        /// <summary>Prints an exception as the engine's console does; the game goes on.</summary>
        internal static bool Try(Func<bool> action)
        {
            try
            {
                return action();
            }
            catch (Exception e)
            {
                Console.WriteLine((e as TargetInvocationException)?.InnerException ?? e);
                return false;
            }
        }

        /// <summary>The text screen: the active scene, the time scale and every active object.</summary>
        public static string Screen()
        {
            var screen = new StringBuilder($"Scene {SceneManagement.SceneManager.GetActiveScene().name}, time scale {Time.timeScale}\n");
            foreach (var (gameObject, depth) in Tree(true))
            {
                var t = gameObject.transform;
                screen.Append(' ', depth * 2).Append($"{gameObject.name} {t.position} scale {t.localScale}")
                    .AppendLine(string.Concat(gameObject._components.Select(c => c.Shown).Where(s => s != null).Select(s => "; " + s)));
            }
            return screen.ToString();
        }
    }
}
