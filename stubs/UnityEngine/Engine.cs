// A plain stand-in for the Unity engine: the value types, clock, input, logging, settings,
// resources and small components that the game's scripts call. Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public static Quaternion identity { get { return new Quaternion { w = 1 }; } }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }
        public static Color white { get { return new Color(1f, 1f, 1f); } }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Time
    {
        public static float realtimeSinceStartup { get { return Host.time; } }
        /// <summary>
        /// A fixed step of 1/Host.FramesPerSecond, unlike Unity, where deltaTime is each frame's
        /// measured time.
        /// </summary>
        public static float deltaTime { get { return 1f / Host.FramesPerSecond; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message)
        {
            // Each error is also added to Host.Errors, which Unity's Debug.LogError does not do.
            Host.Errors.Add(message + "");
            Console.Error.WriteLine("Error: " + message);
        }
        public static void LogException(Exception e) { LogError(e); }
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Host.IsKeyDown(key); }
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) { random = new System.Random(seed); }
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    public static class Handheld
    {
        public static void Vibrate() { Debug.Log("(the device vibrates)"); }
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class SystemInfo
    {
        public static DeviceType deviceType = DeviceType.Handheld;
        public static string deviceModel { get { return Environment.OSVersion.Platform + " " + Environment.MachineName; } }
        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : "";
                return id.Length > 0 ? id : Environment.MachineName;
            }
        }
    }

    /// <summary>Settings kept for the run of the program.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        /// <summary>
        /// Values live only in memory for this run and Save does nothing, unlike Unity, which keeps
        /// PlayerPrefs on disk between runs.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) { object v; return values.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }
        public static void Save() { }
    }

    public static class Application
    {
        static string dataPath;
        public static int targetFrameRate = -1;
        public static string loadedLevelName { get; internal set; } = "";

        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                    dataPath = Environment.GetEnvironmentVariable("LUDO_DATA_PATH") ??
                        Path.Combine(Path.GetTempPath(), "ludo-data");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            // Only logs and sets Host.QuitRequested, unlike Unity, which closes the player.
            Host.QuitRequested = true;
        }

        public static void LoadLevel(string name) { Host.LoadScene(name, null); }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            Host.LoadScene(name, op);
            return op;
        }
    }

    /// <summary>Loads from the Resources/ folder shipped beside the program.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            Object found;
            if (loaded.TryGetValue(path, out found)) return found;
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(folder)
                ? Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
                : null;
            if (file == null) return null;
            if (file.EndsWith(".prefab"))
                found = Host.MakeAsset(new GameObject(Path.GetFileName(path)));
            else
                found = new TextAsset { text = File.ReadAllText(file), name = Path.GetFileName(path) };
            loaded[path] = found;
            return found;
        }

        /// <summary>
        /// Frees nothing and returns an operation that is already done.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public int width { get; }
        public int height { get; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture.name };
        }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Plays no sound and isPlaying never returns to false, unlike Unity, where it goes false
        /// when the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public class AnimationState
    {
        public float normalizedTime;
    }

    public class Animation : Behaviour
    {
        /// <summary>
        /// Always returns true and plays nothing, unlike Unity, which returns false when there is
        /// no clip to play.
        /// </summary>
        public bool Play() { return true; }
        public void Stop() { }
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        /// <summary>The clip's own state; the scenes here attach no real clips, so any name has one.</summary>
        public AnimationState this[string name]
        {
            get
            {
                if (!states.ContainsKey(name)) states[name] = new AnimationState();
                return states[name];
            }
        }
    }

    public class Animator : Behaviour
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Application.LoadLevel(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Application.LoadLevelAsync(sceneName); }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction a in listeners.ToList()) a(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}
