// Stand-in for the game engine's runtime services: application paths, time, input, screen, log,
// resources, scene loading, its analytics service (prints) and its Android bridge (prints: there
// is no Android here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { Android, IPhonePlayer }

    public enum SystemLanguage { English, French, Spanish }

    public static class Application
    {
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

        /// <summary>Under the working folder, as on a phone's storage: made on first use.</summary>
        public static string persistentDataPath
        {
            get { return Directory.CreateDirectory(Path.Combine(Directory.GetCurrentDirectory(), "storage", "Android", "data", identifier, "files")).FullName; }
        }

        public static bool isEditor { get { return false; } }
        public static string identifier { get { return "app"; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        /// <summary>The device's language; the host may set another.</summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
    }

    public static class Time
    {
        public static float time { get { return Host.Time; } }
        public static float deltaTime { get { return Host.FrameTime; } }
        public static float unscaledDeltaTime { get { return Host.FrameTime; } }
    }

    public static class Input
    {
        /// <summary>Set by the host.</summary>
        public static Vector3 mousePosition;
        public static bool GetKeyDown(string name) { return Host.keysDown.Contains(name); }
    }

    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class Resources
    {
        /// <summary>A file Resources/name.* beside the program as text, else a prefab the host registered, else null.</summary>
        public static Object Load(string path)
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            var file = Directory.Exists(folder) ? Directory.GetFiles(folder, path + ".*").FirstOrDefault() : null;
            if (file != null) return new TextAsset(File.ReadAllText(file)) { name = path };
            return Host.prefabs.TryGetValue(path, out var prefab) ? prefab : null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the end of the frame every object not kept is destroyed and the scene is built.</summary>
        public static void LoadScene(string sceneName) { Host.RequestScene(sceneName); }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var data = eventData.Select(p => FormattableString.Invariant($"{p.Key}={p.Value} ({p.Value?.GetType().Name})"));
            Debug.Log("Analytics.CustomEvent " + customEventName + " {" + string.Join(", ", data) + "}");
        }
    }
}

namespace UnityEngine
{
    /// <summary>Prints each call with its arguments; a returned Java object is named after the call.</summary>
    public class AndroidJavaObject
    {
        readonly string javaName;

        public AndroidJavaObject(string className, params object[] args)
        {
            javaName = className;
            Print("new " + className, args);
        }

        protected AndroidJavaObject(string javaName, bool quiet) { this.javaName = javaName; }

        public void Call(string methodName, params object[] args) { Print(javaName + "." + methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Print<T>(javaName + "." + methodName, args); }
        public void CallStatic(string methodName, params object[] args) { Print(javaName + "." + methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Print<T>(javaName + "." + methodName, args); }
        public T GetStatic<T>(string fieldName) { return Print<T>(javaName + "." + fieldName, null); }
        public override string ToString() { return javaName; }

        static void Print(string call, object[] args)
        {
            Debug.Log("Android: " + call + (args == null ? "" : "(" + string.Join(", ", args) + ")"));
        }

        static T Print<T>(string call, object[] args)
        {
            Print(call, args);
            if (typeof(T) == typeof(string)) return (T)(object)call;
            return typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)) ? (T)(object)new AndroidJavaObject(call, true) : default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }
}
