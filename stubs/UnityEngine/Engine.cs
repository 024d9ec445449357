// Stand-in for the Unity engine's player loop: the host's calls (register and load scenes, run a frame, say what
// lies under the centre of the screen, draw gizmos) and the lifecycle messages it sends to the scripts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static string pendingScene;
        internal static string activeScene = "";
        private static bool building;
        private static bool inFrame;
        private static float fixedAccumulator;

        /// <summary>
        /// The collider under the centre of the screen, which Physics.Raycast reports; null for nothing.
        /// </summary>
        public static Collider Aimed { get; set; }

        /// <summary>
        /// Registers the code that builds the scene loaded under that name.
        /// </summary>
        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>
        /// Runs one frame of the given real length; input, when given, is delivered after the physics steps, before
        /// Update.
        /// </summary>
        public static void Frame(float seconds, Action input = null)
        {
            inFrame = true;
            Time.frameCount++;
            Time.unscaledDeltaTime = seconds;
            Time.frameDeltaTime = seconds * Time.timeScale;
            Time.unscaledTime += seconds;
            Time.frameTime += Time.frameDeltaTime;

            Broadcast(null);

            fixedAccumulator += Time.frameDeltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Broadcast("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }

            input?.Invoke();
            Broadcast("Update");
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy) coroutine.done = true;
                else if (Time.frameCount > coroutine.yieldedFrame) coroutine.Step();
            }
            coroutines.RemoveAll(c => c.done);
            Broadcast("LateUpdate");

            EndOfFrame();
            inFrame = false;
        }

        /// <summary>
        /// The editor's gizmo pass for one object, drawn as if it were selected.
        /// </summary>
        public static void DrawGizmos(GameObject gameObject)
        {
            foreach (Behaviour behaviour in gameObject.components.OfType<Behaviour>().ToList())
            {
                Send(behaviour, "OnDrawGizmos");
                Send(behaviour, "OnDrawGizmosSelected");
            }
        }

        /// <summary>
        /// Ends the running game: every object is destroyed, kept ones too, and the clocks start again.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in GameObject.all.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            destroyQueue.Clear();
            coroutines.Clear();
            pendingScene = null;
            activeScene = "";
            fixedAccumulator = 0f;
            Aimed = null;
            Time.Reset();
            Physics.contacts.Clear();
        }

        internal static void LoadScene(string name)
        {
            pendingScene = name;
            if (!inFrame) EndOfFrame();
        }

        private static void EndOfFrame()
        {
            ProcessDestroys();
            if (pendingScene == null) return;
            string name = pendingScene;
            pendingScene = null;
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings.");
                return;
            }

            foreach (GameObject go in GameObject.all.Where(g => g.transform.parent == null && !g.keptOnLoad).ToList()) DestroyNow(go);
            activeScene = name;
            int first = GameObject.all.Count;
            building = true;
            build();
            building = false;
            foreach (GameObject go in GameObject.all.Skip(first).ToList())
            {
                foreach (Behaviour behaviour in go.components.OfType<Behaviour>().ToList()) Refresh(behaviour);
            }
            ProcessDestroys();
        }

        private static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                List<Object> batch = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (Object obj in batch)
                {
                    if (obj is GameObject go) DestroyNow(go);
                    else if (obj is Component component && !component.destroyed)
                    {
                        Retire(component);
                        component.gameObject.components.Remove(component);
                    }
                }
            }
        }

        private static void DestroyNow(GameObject root)
        {
            if (root.destroyed) return;
            var tree = new List<GameObject>();
            Collect(root, tree);
            foreach (Behaviour behaviour in tree.SelectMany(go => go.components).OfType<Behaviour>().Where(b => b.live).ToList())
            {
                behaviour.live = false;
                Send(behaviour, "OnDisable");
            }
            foreach (GameObject go in tree)
            {
                foreach (Component component in go.components.ToList()) Retire(component);
                go.destroyed = true;
                GameObject.all.Remove(go);
            }
            root.transform.SetParent(null);
        }

        private static void Collect(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            for (int i = 0; i < go.transform.childCount; i++) Collect(go.transform.GetChild(i).gameObject, tree);
        }

        private static void Retire(Component component)
        {
            if (component is Behaviour behaviour)
            {
                if (behaviour.live)
                {
                    behaviour.live = false;
                    Send(behaviour, "OnDisable");
                }
                if (behaviour.awoken) Send(behaviour, "OnDestroy");
            }
            component.destroyed = true;
        }

        /// <summary>
        /// Awake once the object is active, then OnEnable or OnDisable as the enabled state in the hierarchy changes.
        /// </summary>
        internal static void Refresh(Behaviour behaviour)
        {
            if (building || behaviour.destroyed) return;
            bool active = behaviour.gameObject.activeInHierarchy;
            if (active && !behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }

            bool live = behaviour.awoken && !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
            if (live == behaviour.live) return;
            behaviour.live = live;
            Send(behaviour, live ? "OnEnable" : "OnDisable");
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (Behaviour behaviour in go.components.OfType<Behaviour>().ToList()) Refresh(behaviour);
            for (int i = 0; i < go.transform.childCount; i++) RefreshTree(go.transform.GetChild(i).gameObject);
        }

        /// <summary>
        /// Start first where it has not run, then the message, on every live behaviour in creation order; a null
        /// message only runs the pending Starts.
        /// </summary>
        private static void Broadcast(string message)
        {
            foreach (Behaviour behaviour in GameObject.all.ToList().SelectMany(go => go.components.OfType<Behaviour>().ToList()))
            {
                if (!behaviour.live) continue;
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
                if (message != null && behaviour.live) Send(behaviour, message);
            }
        }

        /// <summary>
        /// Calls the script's method of that name, private ones too; an exception is logged and the frame goes on.
        /// </summary>
        internal static void Send(Behaviour target, string message, params object[] args)
        {
            Type type = target.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= Math.Max(1, args.Length));
                }
                messages[(type, message)] = method;
            }
            if (method == null) return;

            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : args.Take(1).ToArray());
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError($"{e.InnerException.GetType().Name}: {e.InnerException.Message} ({type.Name}.{message})");
            }
        }
    }

    public static class Time
    {
        internal static float frameDeltaTime;
        internal static float frameTime;
        internal static float fixedTime;
        internal static bool inFixedStep;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDeltaTime;
        public static float time => inFixedStep ? fixedTime : frameTime;
        public static float unscaledDeltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            timeScale = 1f;
            frameDeltaTime = frameTime = fixedTime = 0f;
            unscaledDeltaTime = unscaledTime = 0f;
            frameCount = 0;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>
        /// Takes effect at the end of the frame: objects not kept by DontDestroyOnLoad go, then the scene is built.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);

        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}
