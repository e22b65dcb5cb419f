// Stand-in for the Unity engine's services and plain components (UnityEngine): time, input, PlayerPrefs,
// the console, player settings, the device (printed effects) and the state-only media components.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
    }

    /// <summary>An in-process store with Unity's defaults: 0, 0f and "".</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs = new Dictionary<string, object>();

        static T Get<T>(string key, T fallback) => prefs.TryGetValue(key, out var v) && v is T t ? t : fallback;
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetFloat(string key, float value) => prefs[key] = value;
        public static void SetString(string key, string value) => prefs[key] = value;
        public static void DeleteKey(string key) => prefs.Remove(key);
    }

    public static class Debug
    {
        /// <summary>
        /// Writes to the process console here, where Unity sends it to its own log; the tests read
        /// this output back.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    /// <summary>Player settings are set by the host; OpenURL prints what the device would open.</summary>
    public static class Application
    {
        public static string identifier = "", productName = "";
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static NetworkReachability internetReachability = NetworkReachability.NotReachable;

        public static void OpenURL(string url) => Debug.Log("[device] open " + url);
    }

    public enum FullScreenMovieControlMode { CancelOnInput }

    public struct Color
    {
        /// <summary>
        /// Gives the default of a struct with no fields here, while Unity's Color.black is opaque
        /// black with alpha 1.
        /// </summary>
        public static Color black => default;
    }

    public static class Handheld
    {
        public static void Vibrate() => Debug.Log("[device] vibrate");

        public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) =>
            Debug.Log("[device] play movie " + path);
    }

    /// <summary>The device's Java side: a static call prints what would run there.</summary>
    public class AndroidJavaClass
    {
        readonly string className;

        public AndroidJavaClass(string className) { this.className = className; }

        public void CallStatic(string methodName, params object[] args) =>
            Debug.Log("[device] " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
    }

    public static class QualitySettings
    {
        static int level;
        public static int vSyncCount, antiAliasing;

        /// <summary>
        /// Only stores the index and ignores applyExpensiveChanges, unlike Unity, where switching
        /// level also applies that level's own settings such as antiAliasing and vSyncCount.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
        public static int GetQualityLevel() => level;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    /// <summary>Fetches with HttpClient; error is set when the download fails.</summary>
    public class WWW
    {
        public static HttpClient client = new HttpClient();
        readonly Task<string> download;

        public WWW(string url) { download = client.GetStringAsync(url); }

        public bool isDone => download.IsCompleted;
        public string text => download.IsCompletedSuccessfully ? download.Result : "";
        public string error => isDone && !download.IsCompletedSuccessfully ? download.Exception?.InnerException?.Message ?? "cancelled" : null;

        public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
    }

    public class AudioClip : Object { }

    public class Texture : Object { }

    public class Sprite : Object { }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool isPlaying;

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AudioListener : Behaviour { }

    public class Animator : Behaviour { }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public Sprite sprite;
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which resizes the image's RectTransform to the
        /// sprite's size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Slider : Component
    {
        public float value;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    /// <summary>A load takes effect at the end of the frame: the host builds the scene there.</summary>
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.nextScene = sceneBuildIndex;
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.scene };
    }
}
