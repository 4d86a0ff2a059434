// Stand-in for the Unity engine (UnityEngine): time, logging, application, saved prefs, input, cameras,
// blank rendering, animators, particles and sound components. Only what the game calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime;
        public static float fixedDeltaTime => Host.Step;
        public static float time => Host.time;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            string line = message == null ? "Null" : message.ToString();
            Host.Log.Add(line);
            Host.Output(line);
        }
    }

    public class AsyncOperation { }

    public static class Application
    {
        public static string persistentDataPath => Host.DataPath;
        public static void OpenURL(string url)
        {
            // Records and prints the URL but opens nothing, unlike Unity.
            Host.OpenedUrls.Add(url);
            Host.Output("OpenURL: " + url);
        }
        public static void Quit()
        {
            PlayerPrefs.Save();
            Host.QuitRequested = true;
        }
        public static AsyncOperation LoadLevelAsync(string name) => SceneManagement.SceneManager.LoadSceneAsync(name);
    }

    /// <summary>Kept in a file under persistentDataPath, written on Save and on quit.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();
        static string File => Path.Combine(Host.DataPath, "prefs.json");

        internal static void Load() => values = System.IO.File.Exists(File)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, string>();

        public static void Save()
        {
            Directory.CreateDirectory(Host.DataPath);
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(values));
        }

        public static bool HasKey(string key) => values.ContainsKey(key);
        static string Get(string key, char type) => values.TryGetValue(key, out string v) && v[0] == type ? v.Substring(2) : null;
        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string v ? int.Parse(v) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, 'f') is string v ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        public static void SetString(string key, string value) => values[key] = "s:" + value;
        public static void SetInt(string key, int value) => values[key] = "i:" + value;
        public static void SetFloat(string key, float value) => values[key] = "f:" + value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public int fingerId { get; set; }
    }

    /// <summary>Pointer state is set by the host (Host.SetPointer).</summary>
    public static class Input
    {
        /// <summary>
        /// Always empty here, so only the mouse path carries input; Unity lists the current
        /// touches.
        /// </summary>
        public static Touch[] touches => new Touch[0];
        public static Vector3 mousePosition => Host.mouse;
        public static bool GetMouseButtonDown(int button) => Host.pressed;
        public static bool GetMouseButtonUp(int button) => Host.released;
        public static bool GetMouseButton(int button) => Host.held;
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
    }

    /// <summary>Looks straight down: screen (x, y) maps to world (x, z) around the camera.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public RenderTexture targetTexture;
        public float aspect => (float)Screen.width / Screen.height;
        public static Camera main => Host.Live().Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);
        float PixelsPerUnit => Screen.height / (2 * orthographicSize);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return new Vector3(Screen.width / 2f + d.x * PixelsPerUnit, Screen.height / 2f + d.z * PixelsPerUnit, transform.position.y - position.y);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            var origin = new Vector3(transform.position.x + (pos.x - Screen.width / 2f) / PixelsPerUnit, transform.position.y + 1000, transform.position.z + (pos.y - Screen.height / 2f) / PixelsPerUnit);
            return new Ray(origin, new Vector3(0, -1, 0));
        }

        /// <summary>
        /// Draws nothing, unlike Unity's Camera.Render, so a target texture stays blank.
        /// </summary>
        public void Render() { }
    }

    public enum TextureFormat { RGB24 }

    public class Texture : Object
    {
        public int width, height;
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { this.width = width; this.height = height; }
        /// <summary>
        /// Copies nothing, unlike Unity; EncodeToPNG below always yields an all-black image of the
        /// texture's size.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        public byte[] EncodeToPNG() => Png.Blank(width, height);
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
            if (!Directory.Exists(Path.GetDirectoryName(path))) { Debug.Log("Failed to store screenshot at " + path); return; }
            // The file is written at once and is all black; Unity captures the rendered frame and
            // writes the file at the end of the frame.
            File.WriteAllBytes(path, Png.Blank(Screen.width, Screen.height));
        }
    }

    /// <summary>A valid, all-black PNG of the given size.</summary>
    static class Png
    {
        internal static byte[] Blank(int width, int height)
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + width * 3];
                for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            BigEndian(header, 0, width); BigEndian(header, 4, height);
            header[8] = 8; header[9] = 2;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var b = new byte[12 + data.Length];
            BigEndian(b, 0, data.Length);
            for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
            data.CopyTo(b, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
            }
            BigEndian(b, 8 + data.Length, (int)~crc);
            s.Write(b);
        }
    }

    public struct AnimatorStateInfo { }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>Keeps parameters and the state last played; calls the behaviours the scene gives it.</summary>
    public class Animator : Behaviour
    {
        public Dictionary<string, object> parameters = new Dictionary<string, object>();
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        public string state;

        internal override Object Copy()
        {
            var copy = (Animator)base.Copy();
            copy.parameters = new Dictionary<string, object>(parameters);
            return copy;
        }

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) && v is float f ? f : 0;

        public void Play(string stateName)
        {
            // Exit and enter callbacks run inside Play with an empty state info and layer 0; Unity
            // raises them from its animation update with real values.
            if (state != null) foreach (var b in behaviours) b.OnStateExit(this, default, 0);
            state = stateName;
            foreach (var b in behaviours) b.OnStateEnter(this, default, 0);
        }

        internal void Tick()
        {
            if (state != null) foreach (var b in behaviours) Host.Guard(() => b.OnStateUpdate(this, default, 0));
        }
    }

    /// <summary>Plays for its duration; no particles are drawn.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 5;
        float playingUntil = -1;
        internal Gradient colorGradient;

        public bool isPlaying => Time.time < playingUntil;
        public bool isStopped => !isPlaying;
        public void Play() => playingUntil = Time.time + duration;
        /// <summary>
        /// The children flag is ignored here; when it is true, Unity also plays the child systems.
        /// </summary>
        public void Play(bool withChildren) => Play();

        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule { system = this };

        public struct ColorOverLifetimeModule
        {
            internal ParticleSystem system;
            public MinMaxGradient color { get => new MinMaxGradient { gradient = system.colorGradient }; set => system.colorGradient = value.gradient; }
        }

        public struct MinMaxGradient
        {
            public Gradient gradient;
            public static implicit operator MinMaxGradient(Gradient gradient) => new MinMaxGradient { gradient = gradient };
        }
    }

    public class Light : Behaviour { }
    public class AudioClip : Object { }
    public class AnimationClip : Object { }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Plays nothing, unlike Unity.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer { }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        internal override Object Copy()
        {
            var copy = (Material)base.Copy();
            copy.colors = new Dictionary<string, Color>(colors);
            return copy;
        }

        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : default;
        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    public class ReflectionProbe : Behaviour
    {
        public int renders;
        public int RenderProbe() => ++renders;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            // Only records the scene name for the host; the returned operation reports no progress
            // or completion, unlike Unity's.
            Host.pendingScene = sceneName;
            return new AsyncOperation();
        }
    }
}

namespace UnityEngine.Android
{
    /// <summary>The platform grants each permission asked for, and records it.</summary>
    public static class Permission
    {
        public const string ExternalStorageWrite = "android.permission.WRITE_EXTERNAL_STORAGE";
        static readonly HashSet<string> granted = new HashSet<string>();
        public static bool HasUserAuthorizedPermission(string permission) => granted.Contains(permission);
        public static void RequestUserPermission(string permission)
        {
            // Granted at once and never refused; Android shows a dialog and the answer arrives
            // later, if it arrives at all.
            granted.Add(permission);
            Debug.Log("Permission granted: " + permission);
        }
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour { }
}
