// Stand-in for the rest of the Unity engine that the scripts touch (input, screen, PlayerPrefs,
// cameras, animator, audio, particles, renderers, render settings, WWW, Android calls and the
// inspector attributes): Unity is not on this machine. There is no renderer or sound here: these
// keep what they are told, for the host and the tests to read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Space, Escape
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    /// <summary>The host sets each input for one frame; it is cleared at the end of that frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static bool mouseDown;

        public static Touch[] touches { get; private set; } = new Touch[0];
        public static int touchCount => touches.Length;
        public static Vector3 mousePosition { get; private set; }

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

        /// <summary>Host: a key goes down in the next frame.</summary>
        public static void PressKey(KeyCode key) => keysDown.Add(key);

        /// <summary>Host: the left button (a finger) goes down at this screen point in the next frame.</summary>
        public static void Click(Vector3 screenPoint)
        {
            mousePosition = screenPoint;
            mouseDown = true;
        }

        /// <summary>Host: the touches of the next frame.</summary>
        public static void SetTouches(params Touch[] frameTouches) => touches = frameTouches;

        internal static void EndFrame()
        {
            keysDown.Clear();
            mouseDown = false;
            touches = new Touch[0];
        }
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    /// <summary>
    /// Kept in memory; when PLAYERPREFS_FILE names a file, read from it at first use and written
    /// back on every change.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    string file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                    if (!string.IsNullOrEmpty(file) && File.Exists(file))
                    {
                        foreach (string line in File.ReadAllLines(file))
                        {
                            string[] parts = line.Split('\t');
                            if (parts.Length == 3)
                            {
                                values[parts[1]] = parts[0] == "i" ? int.Parse(parts[2]) : (object)parts[2];
                            }
                        }
                    }
                }
                return values;
            }
        }

        static void Save()
        {
            string file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
            if (!string.IsNullOrEmpty(file))
            {
                File.WriteAllLines(file, values.Select(kv => (kv.Value is int ? "i" : "s") + "\t" + kv.Key + "\t" + kv.Value));
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>No renderer here: how often Render was called.</summary>
        public int renderCount;

        /// <summary>The enabled camera tagged MainCamera on an active object.</summary>
        public static Camera main => PlayerLoop.Components.OfType<Camera>().FirstOrDefault(c => !c.destroyed && c.enabled && c.CompareTag("MainCamera") && c.gameObject.activeInHierarchy);

        public void Render() => renderCount++;

        float TanHalf => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
        float Aspect => Screen.width / (float)Screen.height;

        public Ray ScreenPointToRay(Vector3 position)
        {
            float x = (position.x / Screen.width * 2f - 1f) * TanHalf * Aspect;
            float y = (position.y / Screen.height * 2f - 1f) * TanHalf;
            return new Ray(transform.position, transform.TransformDirection(new Vector3(x, y, 1f)));
        }

        /// <summary>Host: where a world point is seen on the screen (z is its depth).</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.InverseTransformDirection(position - transform.position);
            return new Vector3((p.x / (p.z * TanHalf * Aspect) + 1f) / 2f * Screen.width, (p.y / (p.z * TanHalf) + 1f) / 2f * Screen.height, p.z);
        }
    }

    public class Animator : Behaviour
    {
        public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>Every trigger set, in order.</summary>
        public readonly List<string> triggers = new List<string>();

        /// <summary>
        /// A clip event (set by the scene): while the float parameter is above 0, the function is
        /// called on the object's scripts once every interval divided by that value.
        /// </summary>
        public string eventParameter, eventFunction;
        public float eventInterval = 0.5f;
        float eventPhase;

        public void SetTrigger(string name) => triggers.Add(name);
        public void SetBool(string name, bool value) => bools[name] = value;
        public void SetFloat(string name, float value) => floats[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool b) && b;
        public float GetFloat(string name) => floats.TryGetValue(name, out float f) ? f : 0f;

        internal void Tick()
        {
            float speed = eventParameter == null ? 0f : GetFloat(eventParameter);
            if (speed <= 0f)
            {
                eventPhase = 0f;
                return;
            }
            eventPhase += Time.deltaTime * speed / eventInterval;
            if (eventPhase >= 1f)
            {
                eventPhase -= 1f;
                PlayerLoop.SendToObject(gameObject, eventFunction);
            }
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool isPlaying { get; private set; }

        /// <summary>Every clip played as a one-shot, in order.</summary>
        public readonly List<AudioClip> oneShots = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip) => oneShots.Add(clip);
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component
    {
        public bool loop;
        public float duration = 1f;
        bool playing;
        double startedAt;

        /// <summary>True from Play until Stop or, when not looping, until its duration has passed.</summary>
        public bool isPlaying => playing && (loop || Time.timeAsDouble < startedAt + duration);

        public void Play()
        {
            playing = true;
            startedAt = Time.timeAsDouble;
        }

        public void Stop() => playing = false;
    }

    public class Texture : Object
    {
        public Texture(string name) { this.name = name; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(string name) : base(name) { }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material(string name) { this.name = name; }

        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.TryGetValue(name, out Texture t) ? t : null;
    }

    public class MeshRenderer : Component
    {
        Material own;
        public bool enabled = true;

        public Material material
        {
            get => own ?? (own = new Material(name + " (Instance)"));
            set => own = value;
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor;
        public static float fogStartDistance;
        public static float fogEndDistance;
    }

    public static class SystemInfo
    {
        /// <summary>Stable for this machine.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                using var sha = System.Security.Cryptography.SHA1.Create();
                return Convert.ToHexString(sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(id))).ToLowerInvariant();
            }
        }
    }

    /// <summary>A real HTTP GET in the background; a coroutine that yields it waits until it is done.</summary>
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        volatile bool done;

        public string text { get; private set; }
        public string error { get; private set; }
        public bool isDone => done;
        public override bool keepWaiting => !done;

        public WWW(string url)
        {
            Task.Run(async () =>
            {
                try
                {
                    text = await client.GetStringAsync(url);
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
                done = true;
            });
        }
    }

    /// <summary>No Android device here: a static call is logged.</summary>
    public class AndroidJavaClass
    {
        readonly string className;

        public AndroidJavaClass(string className) { this.className = className; }

        public void CallStatic(string methodName, params object[] args) =>
            Debug.Log("AndroidJavaClass " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class RawImage : MonoBehaviour
    {
        public Texture texture;
        public Transform rectTransform => transform;
    }
}
