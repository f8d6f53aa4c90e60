// Stand-in for the Unity engine's host part: what a player's build does around the scripts. It
// builds the registered scenes and prefabs (scene files are engine assets, so the start registers
// code that builds them), runs Awake, Start, Update and coroutines frame by frame, loads scenes at
// the end of a frame and clicks buttons as a player would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        // Each frame is a fixed step of unscaled time.
        public const float FrameStep = 1f / 30f;

        static readonly Dictionary<string, Func<GameObject>> scenes = new Dictionary<string, Func<GameObject>>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static int building = 0;
        static string pendingScene;

        public static string SceneName { get; private set; }

        // Every live object, depth first.
        public static IEnumerable<GameObject> Objects => roots.ToList().SelectMany(_root => _root.SelfAndDescendants());

        public static void RegisterScene(string _name, Action _build)
        {
            scenes[_name] = () => { _build(); return null; };
        }

        public static void RegisterPrefab(string _path, Func<GameObject> _build)
        {
            prefabs[_path] = new GameObject(_build);
        }

        // A new launch: every object goes, kept ones too, time starts again, and the first scene
        // runs its first frame.
        public static void Launch(string _scene)
        {
            roots.ToList().ForEach(Object.Destroy);
            routines.Clear();
            Time.time = 0f;
            Time.timeScale = 1f;
            Debug.unityLogger.logEnabled = true;
            pendingScene = null;
            Load(_scene);
            Frame();
        }

        internal static void RequestLoad(string _name)
        {
            pendingScene = _name;
        }

        static void Load(string _name)
        {
            roots.Where(_root => !_root.persistent).ToList().ForEach(Object.Destroy);
            SceneName = _name;
            Build(scenes[_name]);
        }

        // Fields are set while the objects are built; Awake follows once all of them are there.
        internal static GameObject Build(Func<GameObject> _build)
        {
            building++;
            GameObject built = _build();
            building--;
            roots.ToList().ForEach(Awaken);
            return built;
        }

        internal static void Awaken(GameObject _root)
        {
            if (building > 0) return;
            foreach (GameObject each in _root.SelfAndDescendants().Where(_each => _each.activeInHierarchy).ToList())
            {
                foreach (MonoBehaviour behaviour in each.components.OfType<MonoBehaviour>().Where(_behaviour => !_behaviour.awoken).ToList())
                {
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                }
            }
        }

        public static void Frame()
        {
            Frame(null);
        }

        // A click on a shown button, taken in a frame after its Start calls as the engine's input
        // is, then one more frame, so that a scene it loads has started.
        public static void Click(Button _button)
        {
            Frame(() =>
            {
                if (_button.gameObject.activeInHierarchy && _button.enabled) _button.onClick.Invoke();
            });
            Frame();
        }

        static void Frame(Action _input)
        {
            Time.time += FrameStep * Time.timeScale;
            List<Coroutine> waiting = routines.ToList();
            List<MonoBehaviour> behaviours = Objects.Where(_each => _each.activeInHierarchy)
                .SelectMany(_each => _each.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(_behaviour => !_behaviour.started))
            {
                if (!IsRunning(behaviour)) continue;
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            _input?.Invoke();
            foreach (MonoBehaviour behaviour in behaviours.Where(_behaviour => _behaviour.started))
            {
                if (IsRunning(behaviour)) Send(behaviour, "Update");
            }
            foreach (Coroutine routine in waiting.Where(routines.Contains))
            {
                if (routine.owner.gameObject.activeInHierarchy) Step(routine);
                else routines.Remove(routine);
            }
            if (pendingScene == null) return;
            string scene = pendingScene;
            pendingScene = null;
            Load(scene);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour _owner, IEnumerator _routine)
        {
            Coroutine routine = new Coroutine(_owner, _routine);
            routines.Add(routine);
            Step(routine);
            return routine;
        }

        // Runs a coroutine to its next yield: null waits a frame, WaitForSeconds waits scaled time,
        // an IEnumerator runs nested.
        static void Step(Coroutine _routine)
        {
            if (Time.time < _routine.wakeTime) return;
            while (_routine.stack.Count > 0)
            {
                IEnumerator top = _routine.stack.Peek();
                if (!top.MoveNext())
                {
                    _routine.stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    _routine.stack.Push(nested);
                    continue;
                }
                if (top.Current is WaitForSeconds wait) _routine.wakeTime = Time.time + wait.seconds;
                return;
            }
            routines.Remove(_routine);
        }

        static bool IsRunning(MonoBehaviour _behaviour)
        {
            return !_behaviour.destroyed && _behaviour.enabled && _behaviour.gameObject.activeInHierarchy;
        }

        // Awake, Start and Update are found by name, private ones included.
        static void Send(MonoBehaviour _behaviour, string _message)
        {
            Type type = _behaviour.GetType();
            if (!messages.TryGetValue((type, _message), out MethodInfo method))
            {
                method = type.GetMethod(_message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
                messages[(type, _message)] = method;
            }
            method?.Invoke(_behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }
}
