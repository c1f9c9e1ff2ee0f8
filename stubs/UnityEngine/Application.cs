// Stand-in of the Unity engine: application, scenes, screen, system info, time, logging, prefs, resources, script attributes
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Fixed answers stand in for what Unity reads from the device: never the editor, always
    /// playing, a desktop platform reachable by LAN, a 1280×720 screen and a device id taken from
    /// the machine name. Level loads, quitting and prefs go through Engine.
    /// </summary>
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return false; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string loadedLevelName { get; internal set; } = "";
        public static void LoadLevel(string name) { Engine.LoadLevel(name); }
        public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.LoadLevelAsync(levelName); }
        /// <summary>
        /// Quit only sets a flag for the host and saves prefs, and the program keeps running,
        /// whereas Unity ends the player.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; PlayerPrefs.Save(); }
        /// <summary>
        /// ExternalCall only prints the call, and no browser JavaScript runs as it would in Unity's
        /// web player.
        /// </summary>
        public static void ExternalCall(string functionName, params object[] args) { Console.WriteLine(functionName + "(" + string.Join(", ", args) + ")"); }
    }

    public sealed class AsyncOperation : YieldInstruction
    {
        internal AsyncOperation() { }
        public bool allowSceneActivation { get; set; } = true;
        public float progress { get; internal set; }
    }

    public struct Resolution
    {
        public int width, height;
        internal Resolution(int width, int height) { this.width = width; this.height = height; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// The list is fixed and does not depend on a display, whereas Unity lists the monitor's
        /// modes.
        /// </summary>
        static readonly Resolution[] all = { new Resolution(800, 600), new Resolution(1024, 768), new Resolution(1280, 720), new Resolution(1366, 768), new Resolution(1600, 900), new Resolution(1920, 1080) };
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static int sleepTimeout { get; set; }
        public static Resolution[] resolutions { get { return (Resolution[])all.Clone(); } }
        /// <summary>
        /// SetResolution ignores fullscreen and only stores the size.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Hashing the machine name keeps the id the same across runs on one machine without
        /// reading any hardware.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); } }
        public static string graphicsDeviceVersion { get { return "OpenGL 3.3"; } }
    }

    public static class Time
    {
        /// <summary>
        /// These are plain fields that the engine loop sets each frame; in Unity, time and
        /// deltaTime can only be read.
        /// </summary>
        public static float time, deltaTime, fixedDeltaTime = 0.02f, timeScale = 1f, maximumDeltaTime = 1f / 3f;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static Dictionary<string, object> Prefs { get { if (prefs == null) Load(); return prefs; } }
        static T Get<T>(string key, T defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is T ? (T)v : defaultValue; }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Prefs[key] = value; }
        public static void SetFloat(string key, float value) { Prefs[key] = value; }
        public static void SetString(string key, string value) { Prefs[key] = value; }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { Prefs.Remove(key); }
        // The file holds one object per value type: {"int":{...},"float":{...},"string":{...}}
        public static void Save()
        {
            Dictionary<string, Dictionary<string, object>> file = new Dictionary<string, Dictionary<string, object>> { { "int", new Dictionary<string, object>() }, { "float", new Dictionary<string, object>() }, { "string", new Dictionary<string, object>() } };
            foreach (KeyValuePair<string, object> p in Prefs) file[p.Value is int ? "int" : p.Value is float ? "float" : "string"][p.Key] = p.Value;
            // Save writes a JSON file at Engine.PrefsPath instead of the registry or plist Unity
            // uses, and Engine.Reset reloads that file, dropping unsaved values.
            File.WriteAllText(Engine.PrefsPath, JsonSerializer.Serialize(file, new JsonSerializerOptions { WriteIndented = true }));
        }
        internal static void Load()
        {
            prefs = new Dictionary<string, object>();
            if (!File.Exists(Engine.PrefsPath)) return;
            foreach (KeyValuePair<string, Dictionary<string, JsonElement>> kind in JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, JsonElement>>>(File.ReadAllText(Engine.PrefsPath)))
                foreach (KeyValuePair<string, JsonElement> p in kind.Value)
                    prefs[p.Key] = kind.Key == "int" ? p.Value.GetInt32() : kind.Key == "float" ? p.Value.GetSingle() : (object)p.Value.GetString();
        }
    }

    public sealed class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    // Prefabs the host registered, text files under Resources next to the assemblies, and blank art, each loaded once
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            GameObject prefab;
            if (Engine.prefabs.TryGetValue(path, out prefab)) return systemTypeInstance.IsInstanceOfType(prefab) ? prefab : null;
            string asked = systemTypeInstance.Name + ":" + path;
            Object found;
            if (loaded.TryGetValue(asked, out found)) return found;
            string name = path.Substring(path.LastIndexOf('/') + 1), dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault() : null;
            // A missing file never gives null here for Mesh, Material, Texture2D, AudioClip or
            // Sprite, nor for an untyped load, which yields a blank 8×8 texture; Unity returns
            // null for a path with no asset.
            Type t = systemTypeInstance != typeof(Object) ? systemTypeInstance : file != null ? typeof(TextAsset) : typeof(Texture2D);
            if (loaded.TryGetValue(t.Name + ":" + path, out found)) return loaded[asked] = found;
            if (t == typeof(TextAsset) && file != null) found = new TextAsset { text = File.ReadAllText(file) };
            else if (t == typeof(Mesh)) found = new Mesh { vertices = new[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(0.5f, 0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f) } };
            else if (t == typeof(Material)) found = new Material();
            else if (t == typeof(Texture2D)) found = new Texture2D(8, 8);
            else if (t == typeof(AudioClip)) found = new AudioClip { length = 1f };
            else if (t == typeof(Sprite)) found = new Sprite();
            else return null;
            found.name = name;
            return loaded[asked] = loaded[t.Name + ":" + path] = found;
        }
    }

    public sealed class HideInInspector : Attribute { }
    public sealed class ExecuteInEditMode : Attribute { }
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }
}
