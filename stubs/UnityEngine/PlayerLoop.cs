// Stand-in for the Unity player's frame loop, coroutines, scene loading, Time and Debug: Unity is
// not on this machine. The host (example/) registers scenes and calls PlayerLoop.Run / Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs a fixed-step frame loop over the registered scripts: each frame sends Start to new
    /// ones, then FixedUpdate, the physics step, Update, animator ticks, coroutine steps and a
    /// pending scene load, all in the creation order of Components, which Unity leaves undefined.
    /// </summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal double resumeAt;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    /// <summary>
    /// The frame loop (host). A frame: pending Starts, FixedUpdate, the physics step, Update,
    /// animation events, coroutines, then a requested scene load.
    /// </summary>
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Component> Components = new List<Component>();
        internal static bool Loading;
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Host: every object of the loaded scenes, inactive ones too, in creation order.</summary>
        public static IEnumerable<GameObject> AllObjects => Objects.ToList();

        /// <summary>Runs frames for this many seconds of game time.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.deltaTime);
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            Time.frameCount++;
            Time.timeAsDouble += Time.deltaTime;

            for (int pass = 0; pass < 10; pass++)
            {
                var pending = Behaviours().Where(b => b.live && !b.started).ToList();
                if (pending.Count == 0)
                {
                    break;
                }
                foreach (MonoBehaviour b in pending)
                {
                    if (b.live && !b.started)
                    {
                        b.started = true;
                        Send(b, "Start");
                    }
                }
            }

            // FixedUpdate goes out exactly once per frame; Unity sends it as many times as fixed
            // steps fit into the frame's time, which with both steps at 0.02 here also comes to
            // one.
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.live && b.started)
                {
                    Send(b, "FixedUpdate");
                }
            }

            Physics.Step();

            // After Update this stub sends no LateUpdate, unlike Unity, which calls it on every
            // live script after all Updates.
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.live && b.started)
                {
                    Send(b, "Update");
                }
            }

            foreach (Animator a in Components.OfType<Animator>().ToList())
            {
                if (!a.destroyed && a.enabled && a.gameObject.activeInHierarchy)
                {
                    a.Tick();
                }
            }

            foreach (Coroutine co in coroutines.ToList())
            {
                if (!co.done && co.frame < Time.frameCount && Ready(co))
                {
                    Advance(co);
                }
            }
            coroutines.RemoveAll(c => c.done);

            Input.EndFrame();
            SceneManagement.SceneManager.LoadPending();
        }

        /// <summary>Host and tests: destroys every object, kept ones too, and starts time again.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Objects.ToList())
            {
                if (go.transform.parent == null)
                {
                    DestroyObject(go);
                }
            }
            Objects.Clear();
            Components.Clear();
            coroutines.Clear();
            Physics.Clear();
            Time.timeAsDouble = 0;
            Time.frameCount = 0;
            Input.EndFrame();
        }

        static List<MonoBehaviour> Behaviours() => Components.OfType<MonoBehaviour>().ToList();

        static bool Ready(Coroutine co)
        {
            switch (co.wait)
            {
                case WaitForSeconds _:
                    return Time.timeAsDouble >= co.resumeAt - 1e-6;
                case CustomYieldInstruction y:
                    return !y.keepWaiting;
                // Anything else yielded, such as null, a nested Coroutine, WaitForEndOfFrame or
                // WaitForFixedUpdate, resumes on the next frame; Unity instead waits for a yielded
                // Coroutine to finish.
                default:
                    return true;
            }
        }

        static void Advance(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext())
                {
                    co.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                co.done = true;
                return;
            }
            co.wait = co.routine.Current;
            co.frame = Time.frameCount;
            if (co.wait is WaitForSeconds w)
            {
                co.resumeAt = Time.timeAsDouble + w.seconds;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            Advance(co);
            if (!co.done)
            {
                coroutines.Add(co);
            }
            return co;
        }

        /// <summary>Calls a message by name on one script, whatever its visibility; exceptions are logged.</summary>
        internal static void Send(MonoBehaviour target, string message, params object[] args)
        {
            // A message is found only with the exact argument count given, whereas Unity also
            // calls a method like OnCollisionEnter that is declared without its parameter.
            MethodInfo m = FindMessage(target.GetType(), message, args.Length);
            if (m == null)
            {
                return;
            }
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        /// <summary>Sends a message to every script on the object, disabled ones included.</summary>
        internal static void SendToObject(GameObject go, string message, params object[] args)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!b.destroyed)
                {
                    Send(b, message, args);
                }
            }
        }

        static MethodInfo FindMessage(Type type, string message, int argCount)
        {
            var key = (type, message, argCount);
            if (!messages.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(mi => mi.Name == message && mi.GetParameters().Length == argCount);
                }
                messages[key] = found;
            }
            return found;
        }

        /// <summary>Awake once, then OnEnable while the script is enabled on an active object.</summary>
        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.live && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.live = true;
                Send(b, "OnEnable");
            }
        }

        internal static void EnabledChanged(MonoBehaviour b)
        {
            if (b.enabled && b.awoken && !b.live && b.gameObject.activeInHierarchy)
            {
                b.live = true;
                Send(b, "OnEnable");
            }
            else if (!b.enabled && b.live)
            {
                b.live = false;
                Send(b, "OnDisable");
            }
        }

        /// <summary>The object became active or inactive in the hierarchy: wake or disable its subtree.</summary>
        internal static void HierarchyChanged(GameObject go)
        {
            if (go.activeInHierarchy)
            {
                if (!Loading)
                {
                    WakeTree(go.transform);
                }
            }
            else
            {
                DisableTree(go.transform);
            }
        }

        static void WakeTree(Transform t)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour b in t.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                Wake(b);
            }
            foreach (Transform child in t.children.ToList())
            {
                WakeTree(child);
            }
        }

        static void DisableTree(Transform t)
        {
            foreach (MonoBehaviour b in t.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                if (b.live)
                {
                    b.live = false;
                    Send(b, "OnDisable");
                }
                foreach (Coroutine co in coroutines)
                {
                    if (co.owner == (object)b)
                    {
                        co.done = true;
                    }
                }
            }
            foreach (Transform child in t.children.ToList())
            {
                DisableTree(child);
            }
        }

        internal static void DestroyObject(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            go.transform.parent?.children.Remove(go.transform);
            DisableTree(go.transform);
            DestroyTree(go.transform);
        }

        static void DestroyTree(Transform t)
        {
            foreach (Transform child in t.children.ToList())
            {
                DestroyTree(child);
            }
            foreach (Component c in t.gameObject.components.ToList())
            {
                if (c is MonoBehaviour b && b.awoken)
                {
                    Send(b, "OnDestroy");
                }
                c.destroyed = true;
                Components.Remove(c);
            }
            t.gameObject.destroyed = true;
            Objects.Remove(t.gameObject);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                if (b.live)
                {
                    b.live = false;
                    Send(b, "OnDisable");
                }
                if (b.awoken)
                {
                    Send(b, "OnDestroy");
                }
                coroutines.ForEach(co => co.done |= co.owner == (object)b);
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
            Components.Remove(c);
        }

        /// <summary>Destroys what is not kept, builds the scene, then wakes what it built in creation order.</summary>
        internal static void Load(Action build)
        {
            foreach (GameObject go in Objects.ToList())
            {
                if (go.transform.parent == null && !go.keep)
                {
                    DestroyObject(go);
                }
            }
            int first = Objects.Count;
            Loading = true;
            try
            {
                build();
            }
            finally
            {
                Loading = false;
            }
            foreach (GameObject go in Objects.Skip(first).ToList())
            {
                if (go.activeInHierarchy)
                {
                    foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
                    {
                        Wake(b);
                    }
                }
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame advances time by a fixed 0.02 s, unlike Unity, where deltaTime is the
        /// measured length of the last frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
        public static double timeAsDouble { get; internal set; }
        public static float time => (float)timeAsDouble;
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        /// <summary>Every line logged, for the host and the tests.</summary>
        public static readonly List<string> Logs = new List<string>();

        /// <summary>Host: prints each line as it is logged.</summary>
        public static bool Echo = true;

        static void Write(string line)
        {
            Logs.Add(line);
            if (Echo)
            {
                Console.WriteLine(line);
            }
        }

        public static void Log(object message) => Write(message?.ToString() ?? "Null");
        public static void LogError(object message) => Write("Error: " + message);
        public static void LogException(Exception e) => Write("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly List<(int index, string name, Action build)> scenes = new List<(int, string, Action)>();
        static Action pending;

        /// <summary>Host: the scene built by this code under the build index and name.</summary>
        public static void Register(int index, string name, Action build)
        {
            scenes.RemoveAll(s => s.index == index);
            scenes.Add((index, name, build));
        }

        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Request(scenes.FindIndex(s => s.index == sceneBuildIndex), sceneBuildIndex.ToString());

        public static void LoadScene(string sceneName) => Request(scenes.FindIndex(s => s.name == sceneName), sceneName);

        static void Request(int found, string scene)
        {
            if (found < 0)
            {
                Debug.LogError("Scene '" + scene + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            pending = scenes[found].build;
        }

        internal static void LoadPending()
        {
            if (pending != null)
            {
                Action build = pending;
                pending = null;
                PlayerLoop.Load(build);
            }
        }
    }
}
