// The frame runner of the stand-in engine: the one entry outside Unity's own names, for the host
// and for tests only. Frame runs one frame (FixedUpdate, the physics step's trigger messages, Start,
// Update, Invoke timers, coroutines, LateUpdate) with a given delta time; Reset clears the world
// between tests; Press presses a key for the next frame. The rest is internal: the lifecycle
// messages that Unity itself would send.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<float, Action>> _timers = new List<KeyValuePair<float, Action>>();
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> _methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        static readonly HashSet<KeyCode> _pressed = new HashSet<KeyCode>();

        /// <summary>True once the game has called Application.Quit.</summary>
        public static bool QuitRequested
        {
            get { return Application.quitRequested; }
        }

        /// <summary>Presses a key or mouse button: down in the next frame, held until Release.</summary>
        public static void Press(KeyCode key)
        {
            _pressed.Add(key);
            Input.held.Add(key);
        }

        public static void Release(KeyCode key)
        {
            Input.held.Remove(key);
        }

        public static void Frame(float deltaTime)
        {
            Input.down.Clear();
            Input.down.UnionWith(_pressed);
            _pressed.Clear();
            Time.frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            // Unity also caps deltaTime at Time.maximumDeltaTime, but here the given delta is used
            // whole, however large.
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            // Real time here moves only with the given deltas, so WaitForSecondsRealtime counts
            // the frames that are run, not the wall clock that Unity reads.
            Time.realtimeSinceStartup += deltaTime;

            MonoBehaviour[] behaviours = _behaviours.ToArray();
            // FixedUpdate runs exactly once per frame here, while Unity runs it as many times as
            // fixed timesteps fit in the elapsed time, possibly none. A behaviour that is new
            // since the last frame also gets FixedUpdate before its Start, whereas Unity sends
            // Start first.
            foreach (MonoBehaviour mb in behaviours)
                if (mb.live)
                    CallMessage(mb, "FixedUpdate", null);
            Physics2D.Simulate();
            foreach (MonoBehaviour mb in behaviours)
                if (mb.live && !mb.started)
                {
                    mb.started = true;
                    CallMessage(mb, "Start", null);
                }
            foreach (MonoBehaviour mb in behaviours)
                if (mb.live && mb.started)
                    CallMessage(mb, "Update", null);
            RunTimers();
            foreach (Coroutine co in _coroutines.ToArray())
                Step(co);
            _coroutines.RemoveAll(c => c.done);
            foreach (MonoBehaviour mb in behaviours)
                if (mb.live && mb.started)
                    CallMessage(mb, "LateUpdate", null);
        }

        public static void Reset()
        {
            foreach (GameObject go in _objects.ToArray())
                if (go.transform.parent == null)
                    Object.Destroy(go);
            _objects.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            _timers.Clear();
            _pressed.Clear();
            Input.down.Clear();
            Input.held.Clear();
            Time.timeScale = 1f;
            Time.time = Time.deltaTime = Time.unscaledDeltaTime = Time.realtimeSinceStartup = 0f;
            Time.frameCount = 0;
            Application.quitRequested = false;
            SceneManagement.SceneManager.Reset();
            Screen.Reset();
        }

        internal static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in _behaviours.ToArray())
                if (mb.live)
                    CallMessage(mb, message, null);
        }

        internal static void Register(GameObject go)
        {
            _objects.Add(go);
        }

        /// <summary>The enabled behaviours of type T on active objects, in the order their objects were made.</summary>
        internal static List<T> Active<T>() where T : Behaviour
        {
            List<T> found = new List<T>();
            foreach (GameObject go in _objects)
                foreach (Component c in go.components)
                    if (c is T && ((T)c).isActiveAndEnabled)
                        found.Add((T)c);
            return found;
        }

        internal static void UnloadScene()
        {
            foreach (GameObject go in _objects.ToArray())
                if (go.transform.parent == null && !go.dontDestroyOnLoad)
                    Object.Destroy(go);
        }

        // Lifecycle

        internal static void OnComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
                return;
            _behaviours.Add(mb);
            if (c.gameObject.activeInHierarchy)
                Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awakened)
            {
                mb.awakened = true;
                CallMessage(mb, "Awake", null);
            }
            if (!mb.destroyed && mb.enabled && !mb.live && mb.gameObject.activeInHierarchy)
            {
                mb.live = true;
                CallMessage(mb, "OnEnable", null);
            }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (!mb.live)
                return;
            mb.live = false;
            CallMessage(mb, "OnDisable", null);
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed)
                    Wake((MonoBehaviour)c);
            foreach (Transform child in go.transform.children.ToArray())
                Activate(child.gameObject);
        }

        /// <summary>Sends OnDisable down from an object that has just left the active hierarchy (its own activeSelf may already be false).</summary>
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour)
                {
                    Sleep((MonoBehaviour)c);
                    StopCoroutines((MonoBehaviour)c);
                }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf)
                    Deactivate(child.gameObject);
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || !mb.awakened || !mb.gameObject.activeInHierarchy)
                return;
            if (mb.enabled)
                Wake(mb);
            else
                Sleep(mb);
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed)
                return;
            if (go.activeInHierarchy)
                Deactivate(go);
            foreach (Transform child in go.transform.children.ToArray())
                DestroyGameObject(child.gameObject);
            foreach (Component c in go.components.ToArray())
                if (!(c is Transform))
                    DestroyComponent(c);
            go.transform.destroyed = true;
            go.destroyed = true;
            if (go.transform.parent != null)
                RemoveReference(go.transform.parent.children, go.transform);
            RemoveReference(_objects, go);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.destroyed || c is Transform)
                return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                Sleep(mb);
                StopCoroutines(mb);
                if (mb.awakened)
                    CallMessage(mb, "OnDestroy", null);
                RemoveReference(_behaviours, mb);
            }
            c.destroyed = true;
            RemoveReference(c.gameObject.components, c);
        }

        /// <summary>Removes this very object; Equals would also match any other destroyed one.</summary>
        internal static void RemoveReference<T>(List<T> list, T item) where T : class
        {
            int index = list.FindIndex(x => ReferenceEquals(x, item));
            if (index >= 0)
                list.RemoveAt(index);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            _timers.Add(new KeyValuePair<float, Action>(Time.time + delay, () => Object.Destroy(obj)));
        }

        /// <summary>Runs the action at the next frame: a stand-in service answering later, as a real one does.</summary>
        internal static void Later(Action action)
        {
            _timers.Add(new KeyValuePair<float, Action>(Time.time, action));
        }

        internal static void Invoke(MonoBehaviour mb, string methodName, float delay)
        {
            _timers.Add(new KeyValuePair<float, Action>(Time.time + delay, new Invocation { mb = mb, name = methodName }.Run));
        }

        internal static void CancelInvoke(MonoBehaviour mb, string methodName)
        {
            _timers.RemoveAll(t =>
            {
                Invocation call = t.Value.Target as Invocation;
                return call != null && ReferenceEquals(call.mb, mb) && call.name == methodName;
            });
        }

        /// <summary>A pending Invoke: its timer's action, which CancelInvoke finds by behaviour and name.</summary>
        class Invocation
        {
            public MonoBehaviour mb;
            public string name;

            public void Run()
            {
                if (!mb.destroyed)
                    CallMessage(mb, name, null);
            }
        }

        static void RunTimers()
        {
            List<KeyValuePair<float, Action>> due = _timers.FindAll(t => t.Key <= Time.time);
            _timers.RemoveAll(t => t.Key <= Time.time);
            foreach (KeyValuePair<float, Action> timer in due)
                timer.Value();
        }

        /// <summary>
        /// Sends a message as Unity does: the most derived method of that name, public or not, with
        /// no argument or the one given. Exceptions are logged, and the frame goes on.
        /// </summary>
        internal static object CallMessage(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo method = FindMessage(mb.GetType(), name, arg == null ? 0 : 1);
            if (method == null && arg != null)
                method = FindMessage(mb.GetType(), name, 0);
            if (method == null)
                return null;
            try
            {
                object result = method.Invoke(mb, method.GetParameters().Length == 0 ? null : new[] { arg });
                IEnumerator routine = result as IEnumerator;
                // Only Start is run as a coroutine when it returns an IEnumerator, while Unity
                // also runs trigger and collision messages that return one as coroutines.
                if (routine != null && name == "Start")
                    StartCoroutine(mb, routine);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        static MethodInfo FindMessage(Type type, string name, int parameters)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name + "/" + parameters);
            MethodInfo found;
            if (_methods.TryGetValue(key, out found))
                return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == parameters && !m.ContainsGenericParameters)
                    {
                        found = m;
                        break;
                    }
            _methods[key] = found;
            return found;
        }

        // Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            _coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in _coroutines)
                if (co.owner == (object)owner)
                    co.done = true;
        }

        static bool Ready(Coroutine co)
        {
            if (co.waitFrame >= Time.frameCount)
                return false;
            object wait = co.waitingFor;
            if (wait is WaitForSeconds)
                return Time.time >= co.resumeTime;
            if (wait is Coroutine)
                return ((Coroutine)wait).done;
            if (wait is AsyncOperation)
                return ((AsyncOperation)wait).isDone;
            // WaitForEndOfFrame and WaitForFixedUpdate fall through to here, so they resume in the
            // next frame's coroutine pass after Update. In Unity they resume at the end of the
            // current frame or after the next FixedUpdate.
            return true;
        }

        static void Step(Coroutine co)
        {
            while (!co.done && Ready(co))
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    return;
                }
                if (co.done)
                    return;
                co.waitingFor = null;
                co.waitFrame = -1;
                if (!more)
                {
                    co.stack.Pop();
                    co.done = co.stack.Count == 0;
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator)
                {
                    co.stack.Push((IEnumerator)yielded);
                    continue;
                }
                co.waitingFor = yielded;
                co.waitFrame = Time.frameCount;
                if (yielded is WaitForSeconds)
                    co.resumeTime = Time.time + ((WaitForSeconds)yielded).seconds;
            }
        }
    }
}
