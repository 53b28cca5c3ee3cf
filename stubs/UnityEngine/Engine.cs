// Stand-in for the Unity engine's runtime (UnityEngine, UnityEngine.SceneManagement): lifecycle messages, prefab copies, coroutines, the frame loop, time, scenes and the log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Host-facing side of the engine: the host registers scene builders and advances frames.</summary>
    public static class EngineHost
    {
        private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        private static readonly List<string> _sceneRequests = new List<string>();
        private static readonly List<AsyncOperation> _asyncLoads = new List<AsyncOperation>();

        /// <summary>Runs after coroutines every frame with the scaled and the unscaled delta time (tweens use it).</summary>
        public static event Action<float, float> Systems;

        /// <summary>Runs when the host resets the engine, so the libraries drop their state.</summary>
        public static event Action Resetting;

        public static string ActiveScene { get; private set; }

        public static void RegisterScene(string name, Action builder) => _scenes[name] = builder;

        /// <summary>Turns a hierarchy into a prefab: inactive, and out of reach of the object searches (copies are not).</summary>
        public static GameObject MakePrefab(GameObject root)
        {
            root.SetActive(false);
            MarkPrefab(root);
            return root;
        }

        private static void MarkPrefab(GameObject go)
        {
            go._prefab = true;
            foreach (var child in go.transform._children)
                MarkPrefab(child.gameObject);
        }

        /// <summary>Advances one frame by dt seconds of real time.</summary>
        public static void Step(float dt)
        {
            ProcessSceneLoads();
            Time.Advance(dt);
            Lifecycle.RunPendingStarts();
            // Physics is handed each frame's scaled delta here and is skipped when that delta is
            // zero, whereas Unity by default advances 2D physics in fixed timesteps from
            // FixedUpdate rather than once per rendered frame.
            if (Time.deltaTime > 0)
                Physics2D.Simulate(Time.deltaTime);
            Lifecycle.RunUpdates();
            Coroutines.Tick();
            Systems?.Invoke(Time.deltaTime, Time.unscaledDeltaTime);
            Lifecycle.RunTickables();
            ProcessSceneLoads();
        }

        /// <summary>Runs frames of dt until the given number of seconds of real time has passed.</summary>
        public static void Run(float seconds, float dt = 1f / 60f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += dt)
                Step(dt);
        }

        /// <summary>Destroys every object and returns time and the libraries to their first state.</summary>
        public static void Reset()
        {
            Lifecycle.DestroyAll(true);
            _sceneRequests.Clear();
            _asyncLoads.Clear();
            Coroutines.Clear();
            Time.Reset();
            PlayerPrefs.Reload();
            Application.OpenedUrls.Clear();
            AudioSource.PlayedEffects.Clear();
            ActiveScene = null;
            Resetting?.Invoke();
        }

        /// <summary>Sends OnApplicationPause to every active behaviour, as when the app goes to the background.</summary>
        public static void SetApplicationPause(bool paused) => Lifecycle.Broadcast("OnApplicationPause", paused);

        internal static void RequestLoad(string name) => _sceneRequests.Add(name);

        internal static void RequestLoad(AsyncOperation operation) => _asyncLoads.Add(operation);

        private static void ProcessSceneLoads()
        {
            foreach (var op in _asyncLoads.ToArray())
            {
                // Progress jumps straight to 0.9 on the first pass that sees the operation, and
                // the scene is built on a later pass if activation is allowed (passes run at the
                // start and end of every Step); Unity raises progress gradually as the scene
                // loads.
                if (op.progress < 0.9f)
                {
                    op.progress = 0.9f;
                }
                else if (op.allowSceneActivation)
                {
                    _asyncLoads.Remove(op);
                    LoadNow(op.SceneName);
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
            while (_sceneRequests.Count > 0)
            {
                var name = _sceneRequests[0];
                _sceneRequests.RemoveAt(0);
                LoadNow(name);
            }
        }

        private static void LoadNow(string name)
        {
            if (!_scenes.TryGetValue(name, out var builder))
            {
                Debug.LogError("Scene '" + name + "' is not registered");
                return;
            }
            Lifecycle.DestroyAll(false);
            ActiveScene = name;
            Lifecycle.BuildDepth++;
            try
            {
                builder();
            }
            finally
            {
                Lifecycle.BuildDepth--;
            }
            Lifecycle.WakeRoots();
        }
    }

    internal interface ITickable
    {
        void Tick(float deltaTime, float unscaledDeltaTime);
    }

    /// <summary>Object registry and the engine's messages: Awake, OnEnable, Start, Update, OnDisable, OnDestroy.</summary>
    internal static class Lifecycle
    {
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _updatables = new List<MonoBehaviour>();
        private static readonly List<Component> _tickables = new List<Component>();
        private static readonly List<MonoBehaviour> _pendingStart = new List<MonoBehaviour>();
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Above zero while a scene or a copy is being built: messages wait until it is complete.</summary>
        internal static int BuildDepth;

        internal static void Register(GameObject go) => _objects.Add(go);

        internal static IEnumerable<Object> AllObjects()
        {
            foreach (var go in _objects.ToArray())
            {
                if (go._destroyed || go._prefab)
                    continue;
                yield return go;
                foreach (var c in go._components.ToArray())
                    yield return c;
            }
        }

        internal static void Attach(GameObject go, Component c)
        {
            c._gameObject = go;
            go._components.Add(c);
            if (c is MonoBehaviour mb && FindMessage(c.GetType(), "Update", 0) != null)
                _updatables.Add(mb);
            if (c is ITickable)
                _tickables.Add(c);
        }

        internal static void ComponentAdded(Component c)
        {
            if (BuildDepth == 0 && c is MonoBehaviour mb && c.gameObject.activeInHierarchy)
                Wake(mb);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (BuildDepth > 0 || go._destroyed)
                return;
            bool now = go.activeInHierarchy;
            if (now && !wasActive)
                ActivateTree(go);
            else if (!now && wasActive)
                DeactivateTree(go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (BuildDepth > 0 || !(b is MonoBehaviour mb) || !b.gameObject.activeInHierarchy)
                return;
            if (b.enabled)
            {
                Wake(mb);
            }
            else if (mb._onEnableCalled)
            {
                mb._onEnableCalled = false;
                Send(mb, "OnDisable");
            }
        }

        internal static void ActivateTree(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (var c in go._components.ToArray())
            {
                if (c is MonoBehaviour mb && !c._destroyed && go.activeInHierarchy)
                    Wake(mb);
            }
            foreach (var child in go.transform._children.ToArray())
                ActivateTree(child.gameObject);
        }

        private static void DeactivateTree(GameObject go)
        {
            foreach (var c in go._components.ToArray())
            {
                if (c is MonoBehaviour mb && mb._onEnableCalled)
                {
                    mb._onEnableCalled = false;
                    Coroutines.StopAll(mb);
                    Send(mb, "OnDisable");
                }
            }
            foreach (var child in go.transform._children.ToArray())
                DeactivateTree(child.gameObject);
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (!mb._awoken)
            {
                mb._awoken = true;
                Send(mb, "Awake");
            }
            if (!mb._destroyed && mb._enabled && !mb._onEnableCalled && mb.gameObject.activeInHierarchy)
            {
                mb._onEnableCalled = true;
                Send(mb, "OnEnable");
                if (!mb._started && !_pendingStart.Contains(mb))
                    _pendingStart.Add(mb);
            }
        }

        /// <summary>After a scene build, every active object in every root gets its Awake and OnEnable.</summary>
        internal static void WakeRoots()
        {
            foreach (var go in _objects.ToArray())
            {
                if (!go._destroyed && go.transform.parent == null)
                    ActivateTree(go);
            }
        }

        internal static void RunPendingStarts()
        {
            while (_pendingStart.Count > 0)
            {
                var batch = _pendingStart.ToArray();
                _pendingStart.Clear();
                foreach (var mb in batch)
                {
                    if (!mb._started && mb.isActiveAndEnabled)
                    {
                        mb._started = true;
                        Send(mb, "Start");
                    }
                }
            }
        }

        internal static void RunUpdates()
        {
            foreach (var mb in _updatables.ToArray())
            {
                if (mb._started && mb.isActiveAndEnabled)
                    Send(mb, "Update");
            }
        }

        internal static void RunTickables()
        {
            foreach (var c in _tickables.ToArray())
            {
                bool on = c is Behaviour b ? b.isActiveAndEnabled : !c._destroyed && c.gameObject.activeInHierarchy;
                if (on)
                {
                    try
                    {
                        ((ITickable)c).Tick(Time.deltaTime, Time.unscaledDeltaTime);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }

        internal static void Broadcast(string message, object arg)
        {
            foreach (var o in AllObjects())
            {
                if (o is MonoBehaviour mb && mb.isActiveAndEnabled)
                    Send(mb, message, arg, true);
            }
        }

        /// <summary>Sends a message to every enabled behaviour of a game object, as collisions and triggers do.</summary>
        internal static void SendToObject(GameObject go, string message, object arg)
        {
            foreach (var c in go._components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.isActiveAndEnabled)
                    Send(mb, message, arg, true);
            }
        }

        internal static MethodInfo FindMessage(Type type, string name, int args)
        {
            if (_messages.TryGetValue((type, name), out var found))
                return found;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= Math.Max(args, 1))
                    {
                        found = m;
                        break;
                    }
                }
            }
            _messages[(type, name)] = found;
            return found;
        }

        /// <summary>Calls the most derived declaration of the message whatever its access; exceptions are logged.</summary>
        internal static void Send(MonoBehaviour mb, string message, object arg = null, bool hasArg = false)
        {
            var method = FindMessage(mb.GetType(), message, hasArg ? 1 : 0);
            if (method == null || mb._destroyed)
                return;
            try
            {
                method.Invoke(mb, method.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Destroy(Object obj)
        {
            if (Object.IsNull(obj))
                return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                    DeactivateTree(go);
                SendOnDestroy(go);
                Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb._onEnableCalled)
                    {
                        mb._onEnableCalled = false;
                        Send(mb, "OnDisable");
                    }
                    if (mb._awoken)
                        Send(mb, "OnDestroy");
                }
                c._gameObject._components.RemoveAll(x => ReferenceEquals(x, c));
                Forget(c);
            }
            else
            {
                obj._destroyed = true;
            }
        }

        /// <summary>Unloads the scene (or everything): all leaving objects get OnDisable, then OnDestroy, then count as destroyed.</summary>
        internal static void DestroyAll(bool includePersistent)
        {
            var leaving = new List<GameObject>();
            foreach (var go in _objects.ToArray())
            {
                if (!go._destroyed && go.transform.parent == null && (includePersistent || !go._persistent))
                    leaving.Add(go);
            }
            foreach (var go in leaving)
            {
                if (!go._destroyed && go.activeInHierarchy)
                    DeactivateTree(go);
            }
            foreach (var go in leaving)
            {
                if (!go._destroyed)
                    SendOnDestroy(go);
            }
            foreach (var go in leaving)
            {
                if (!go._destroyed)
                    Remove(go);
            }
            if (includePersistent)
            {
                _objects.Clear();
                _updatables.Clear();
                _tickables.Clear();
                _pendingStart.Clear();
            }
        }

        private static void SendOnDestroy(GameObject go)
        {
            foreach (var c in go._components.ToArray())
            {
                if (c is MonoBehaviour mb && mb._awoken)
                    Send(mb, "OnDestroy");
            }
            foreach (var child in go.transform._children.ToArray())
                SendOnDestroy(child.gameObject);
        }

        private static void Remove(GameObject go)
        {
            var parent = go.transform._parent;
            parent?._children.RemoveAll(x => ReferenceEquals(x, go.transform));
            go.transform._parent = null;
            MarkDestroyed(go);
        }

        private static void MarkDestroyed(GameObject go)
        {
            foreach (var child in go.transform._children.ToArray())
                MarkDestroyed(child.gameObject);
            foreach (var c in go._components.ToArray())
                Forget(c);
            go._destroyed = true;
            _objects.RemoveAll(x => ReferenceEquals(x, go));
        }

        private static void Forget(Component c)
        {
            c._destroyed = true;
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
                _updatables.RemoveAll(x => ReferenceEquals(x, mb));
                _pendingStart.RemoveAll(x => ReferenceEquals(x, mb));
            }
            if (c is ITickable)
                _tickables.RemoveAll(x => ReferenceEquals(x, c));
        }
    }

    /// <summary>Deep copies of game object hierarchies with their components and serialized field values.</summary>
    internal static class Prefabs
    {
        private static readonly Assembly EngineAssembly = typeof(Object).Assembly;

        internal static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> map = null)
        {
            map = map ?? new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(GameObject, GameObject)>();
            GameObject clone;
            Lifecycle.BuildDepth++;
            try
            {
                clone = CloneTree(original, null, map, pairs);
                var components = new List<(Component, Component)>();
                foreach (var (src, dst) in pairs)
                {
                    components.Add((src.transform, dst.transform));
                    foreach (var c in src._components)
                    {
                        if (c is Transform || c._destroyed)
                            continue;
                        var copy = (Component)Activator.CreateInstance(c.GetType());
                        Lifecycle.Attach(dst, copy);
                        map[c] = copy;
                        components.Add((c, copy));
                    }
                }
                foreach (var (src, dst) in components)
                    CopyFields(src, dst, map);
                clone.name = original.name + "(Clone)";
                clone.transform.SetParent(parent, false);
            }
            finally
            {
                Lifecycle.BuildDepth--;
            }
            if (Lifecycle.BuildDepth == 0)
                Lifecycle.ActivateTree(clone);
            return clone;
        }

        private static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(GameObject, GameObject)> pairs)
        {
            var dst = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            dst._activeSelf = src._activeSelf;
            dst.tag = src.tag;
            dst.transform.SetParent(parent, false);
            map[src] = dst;
            map[src.transform] = dst.transform;
            pairs.Add((src, dst));
            foreach (var child in src.transform._children)
                CloneTree(child.gameObject, dst.transform, map, pairs);
            return dst;
        }

        private static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f))
                        continue;
                    if (TryCopy(f.GetValue(src), f.FieldType, map, out var value))
                        f.SetValue(dst, value);
                }
            }
        }

        /// <summary>Engine types keep all their state; game types keep public and [SerializeField] fields, as the inspector does.</summary>
        private static bool IsSerialized(FieldInfo f)
        {
            // UnityEvent fields are never copied into clones here, so a copy keeps whatever its
            // constructor gave it; Unity serializes UnityEvents, so instantiated copies keep their
            // persistent listeners.
            if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)
                || typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType))
                return false;
            return f.DeclaringType.Assembly == EngineAssembly || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        private static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, out object copy)
        {
            copy = value;
            if (value == null)
                return IsSerializableType(type);
            if (value is Object o)
            {
                copy = map.TryGetValue(o, out var mapped) ? mapped : o;
                return true;
            }
            var vt = value.GetType();
            if (vt.IsPrimitive || vt.IsEnum || value is string || vt.IsValueType && vt.Assembly == EngineAssembly)
                return true;
            if (value is Array array)
            {
                var result = Array.CreateInstance(vt.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    if (TryCopy(array.GetValue(i), vt.GetElementType(), map, out var item))
                        result.SetValue(item, i);
                }
                copy = result;
                return true;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(vt);
                foreach (var item in (IList)value)
                {
                    TryCopy(item, vt.GetGenericArguments()[0], map, out var itemCopy);
                    list.Add(itemCopy);
                }
                copy = list;
                return true;
            }
            if (vt.Assembly == EngineAssembly)
                return true;
            if (vt.IsDefined(typeof(SerializableAttribute), false) && !vt.IsGenericType)
            {
                copy = Activator.CreateInstance(vt);
                CopyFields(value, copy, map);
                return true;
            }
            return false;
        }

        private static bool IsSerializableType(Type type) =>
            typeof(Object).IsAssignableFrom(type) || type.IsArray || type == typeof(string)
            || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSecondsRealtime(float time) { Seconds = time; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal object Waiting;
        internal float ResumeAt;
        internal bool Done;
        internal int LastFrame;
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> _running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { Owner = owner, Routine = routine, LastFrame = Time.frameCount };
            Advance(co);
            if (!co.Done)
                _running.Add(co);
            return co;
        }

        internal static void Stop(Coroutine co)
        {
            if (co == null)
                return;
            co.Done = true;
            _running.Remove(co);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var co in _running.ToArray())
            {
                if (ReferenceEquals(co.Owner, owner))
                    Stop(co);
            }
        }

        internal static void Clear() => _running.Clear();

        internal static void Tick()
        {
            foreach (var co in _running.ToArray())
            {
                if (co.Done || co.LastFrame == Time.frameCount)
                    continue;
                if (Object.IsNull(co.Owner) || !co.Owner.gameObject.activeInHierarchy)
                {
                    Stop(co);
                    continue;
                }
                if (!Ready(co))
                    continue;
                co.LastFrame = Time.frameCount;
                Advance(co);
                if (co.Done)
                    _running.Remove(co);
            }
        }

        private static bool Ready(Coroutine co)
        {
            switch (co.Waiting)
            {
                case WaitForSeconds _:
                    return Time.time >= co.ResumeAt;
                case WaitForSecondsRealtime _:
                    return Time.realtimeSinceStartup >= co.ResumeAt;
                // Any other yielded value waits exactly one frame, including an AsyncOperation or
                // another Coroutine; Unity would wait for that operation or that coroutine to
                // finish.
                default:
                    return true;
            }
        }

        /// <summary>Runs the routine to its next yield: null or a number waits a frame, the two waits their time.</summary>
        private static void Advance(Coroutine co)
        {
            try
            {
                co.Done = !co.Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                co.Done = true;
            }
            if (co.Done)
                return;
            co.Waiting = co.Routine.Current;
            if (co.Waiting is WaitForSeconds w)
                co.ResumeAt = Time.time + w.Seconds;
            else if (co.Waiting is WaitForSecondsRealtime r)
                co.ResumeAt = Time.realtimeSinceStartup + r.Seconds;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float time { get; private set; }
        /// <summary>
        /// Grows only by the dt passed to EngineHost.Step, not by the wall clock as in Unity, so
        /// WaitForSecondsRealtime counts simulated frames.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            realtimeSinceStartup += dt;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string SceneName;
        public bool allowSceneActivation { get; set; } = true;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }

    public static class Debug
    {
        /// <summary>Everything logged, newest last (the host may read it).</summary>
        public static readonly List<string> Entries = new List<string>();

        public static void Log(object message) => Add("Log", message);
        public static void LogWarning(object message) => Add("Warning", message);
        public static void LogError(object message) => Add("Error", message);

        public static void LogException(Exception exception)
        {
            Add("Exception", exception);
            Console.Error.WriteLine("Exception: " + exception);
        }

        private static void Add(string kind, object message)
        {
            // Unity writes to the Console and log file and keeps no list like Entries; here each
            // message becomes a "kind: text" string, and once more than 2000 are held, the oldest
            // 1000 are dropped before the new one is added.
            if (Entries.Count > 2000)
                Entries.RemoveRange(0, 1000);
            Entries.Add(kind + ": " + message);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene is swapped at the end of the current frame.</summary>
        public static void LoadScene(string sceneName) => EngineHost.RequestLoad(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { SceneName = sceneName };
            EngineHost.RequestLoad(op);
            return op;
        }
    }
}
