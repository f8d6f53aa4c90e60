// Stand-in for the Unity engine's core (UnityEngine): not Unity, only what the game's scripts call,
// kept to the engine behaviour they rest on. Engine.cs holds the host's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object _a, Object _b)
        {
            if (_a is null || _a.destroyed) return _b is null || _b.destroyed;
            return ReferenceEquals(_a, _b);
        }

        public static bool operator !=(Object _a, Object _b)
        {
            return !(_a == _b);
        }

        public override bool Equals(object _other)
        {
            return base.Equals(_other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static T Instantiate<T>(T _original) where T : Object
        {
            return (T)Instantiate((Object)_original);
        }

        // Only prefabs from Resources.Load are instantiated: each call builds a fresh copy.
        public static Object Instantiate(Object _original)
        {
            return Engine.Build(((GameObject)_original).prefab);
        }

        /// <summary>
        /// This takes effect at once and detaches the object from the hierarchy. Unity defers
        /// Destroy to the end of the frame.
        /// </summary>
        public static void Destroy(Object _obj)
        {
            if (_obj == null) return;
            if (_obj is Component component)
            {
                component.gameObject.components.Remove(component);
                component.destroyed = true;
                return;
            }
            GameObject gameObject = (GameObject)_obj;
            gameObject.transform.Detach();
            foreach (GameObject each in gameObject.SelfAndDescendants())
            {
                each.destroyed = true;
                each.components.ForEach(_component => _component.destroyed = true);
            }
        }

        /// <summary>
        /// A component argument fails this cast. Unity applies the call to the component's object.
        /// </summary>
        public static void DontDestroyOnLoad(Object _target)
        {
            ((GameObject)_target).persistent = true;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        internal bool persistent;
        internal Func<GameObject> prefab;

        public GameObject(string _name)
        {
            name = _name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.roots.Add(this);
        }

        // A prefab asset: not in the scene, only instantiated.
        internal GameObject(Func<GameObject> _prefab)
        {
            prefab = _prefab;
        }

        public Transform transform { get; }

        public GameObject gameObject => this;

        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T));
            component.gameObject = this;
            components.Add(component);
            if (activeInHierarchy) Engine.Awaken(this);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        // The object itself, then its descendants depth first.
        public T[] GetComponentsInChildren<T>()
        {
            return SelfAndDescendants().SelectMany(_each => _each.components.OfType<T>()).ToArray();
        }

        // Awake runs when an object first becomes active.
        public void SetActive(bool _value)
        {
            activeSelf = _value;
            if (activeInHierarchy) Engine.Awaken(this);
        }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            return new[] { this }.Concat(transform.children.ToList().SelectMany(_child => _child.gameObject.SelfAndDescendants()));
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public string tag => gameObject.tag;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator _routine)
        {
            return Engine.StartCoroutine(this, _routine);
        }

        public void StopCoroutine(IEnumerator _routine)
        {
            Engine.routines.RemoveAll(_each => _each.root == _routine);
        }
    }

    public class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float wakeTime;

        internal Coroutine(MonoBehaviour _owner, IEnumerator _root)
        {
            owner = _owner;
            root = _root;
            stack.Push(_root);
        }
    }

    public class Transform : Component, IEnumerable<Transform>
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;

        public Transform parent { get; private set; }

        /// <summary>
        /// This only adds parent offsets, with no rotation or scale, unlike Unity's transform.
        /// </summary>
        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        /// <summary>
        /// The second argument is ignored and localPosition is kept, so the world position follows
        /// the new parent, unlike Unity with true.
        /// </summary>
        public void SetParent(Transform _parent, bool _worldPositionStays)
        {
            Detach();
            parent = _parent;
            _parent.children.Add(this);
        }

        internal void Detach()
        {
            if (parent == null) Engine.roots.Remove(gameObject);
            else parent.children.Remove(this);
            parent = null;
        }

        public IEnumerator<Transform> GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class Sprite : Object
    {
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float _seconds)
        {
            seconds = _seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public static class Resources
    {
        /// <summary>
        /// A path with no prefab throws here. Unity returns null.
        /// </summary>
        public static Object Load(string _path)
        {
            return Engine.prefabs[_path];
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;

        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static readonly Logger unityLogger = new Logger();

        public static void Log(object _message)
        {
            if (unityLogger.logEnabled) Console.Error.WriteLine(_message);
        }
    }

    public class Logger
    {
        public bool logEnabled = true;
    }

    public static class Application
    {
        /// <summary>
        /// This prints the address instead of opening it.
        /// </summary>
        public static void OpenURL(string _url)
        {
            Console.WriteLine("OpenURL: " + _url);
        }
    }

    public static class Mathf
    {
        public static int Clamp(int _value, int _min, int _max)
        {
            return Math.Clamp(_value, _min, _max);
        }

        public static int Abs(int _value)
        {
            return Math.Abs(_value);
        }

        public static float Sign(float _value)
        {
            return _value >= 0f ? 1f : -1f;
        }

        /// <summary>
        /// For a negative _t the remainder is negative and the result falls below zero. Unity's
        /// PingPong stays within 0 and _length.
        /// </summary>
        public static float PingPong(float _t, float _length)
        {
            return _length - Math.Abs(_t % (_length * 2f) - _length);
        }
    }

    // Only as the target of BattleMainSystem's alias.
    public static class Random
    {
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color white => new Color(1f, 1f, 1f, 1f);
        public static Color black => new Color(0f, 0f, 0f, 1f);
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 operator +(Vector3 _a, Vector3 _b) => new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z);
        public static Vector3 operator -(Vector3 _a, Vector3 _b) => new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z);
    }

    public record struct Vector2(float x, float y);
}
