// Stand-in for the Unity engine's device side: Application, Screen, Time, Debug, touch Input,
// PlayerPrefs kept in a file, Resources loaded from the game's Resources folder, and WWWForm.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, IPhonePlayer, Android }

    public static class Application
    {
        // Set by the start, as the device would.
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static int targetFrameRate = -1;
        public static void OpenURL(string url) => Engine.Print("open url: " + url);
    }

    public static class Screen
    {
        public static int width = 768, height = 1024;
    }

    public static class Time
    {
        public static float time, deltaTime, fixedDeltaTime = 0.02f;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print("log: " + message);
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static Touch? touch;

        // The start sets one finger's touch for each frame, or none.
        public static void Set(TouchPhase? phase, Vector2 position) =>
            touch = phase.HasValue ? new Touch { phase = phase.Value, position = position } : (Touch?)null;

        public static int touchCount => touch.HasValue ? 1 : 0;
        public static Touch GetTouch(int index) => touch.Value;

        // As on a device, the mouse follows the first touch.
        public static Vector3 mousePosition => touch?.position ?? Vector2.zero;
        public static bool GetMouseButtonDown(int button) => touch?.phase == TouchPhase.Began;
        public static bool GetMouseButton(int button) => touch?.phase == TouchPhase.Moved || touch?.phase == TouchPhase.Stationary;
        public static bool GetMouseButtonUp(int button) => touch?.phase == TouchPhase.Ended;
    }

    // Kept in the file that PLAYERPREFS_FILE names (default playerprefs.txt), so values survive a restart.
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> values;
        static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt";

        static Dictionary<string, string> Values => values ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();

        static void Save(string key, string value)
        {
            if (value is null) Values.Remove(key); else Values[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }

        public static int GetInt(string key) => Values.TryGetValue("int:" + key, out string v) ? int.Parse(v) : 0;
        public static void SetInt(string key, int value) => Save("int:" + key, value.ToString());
        public static string GetString(string key) => Values.TryGetValue("string:" + key, out string v) ? v : string.Empty;
        public static void SetString(string key, string value) => Save("string:" + key, value);
        public static void DeleteKey(string key) { Save("int:" + key, null); Save("string:" + key, null); }
    }

    // Loads from the Resources folder shipped beside the game; the same path gives the same object.
    public static class Resources
    {
        internal static Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            if (cache.TryGetValue(path, out Object cached)) return cached;
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            Object o = file is null ? null : Path.GetExtension(file) switch
            {
                ".txt" => new TextAsset { text = File.ReadAllText(file) },
                ".png" => PngSize(File.ReadAllBytes(file)),
                ".wav" => new AudioClip(),
                ".shader" => new Shader(),
                ".mat" => new Material(null),
                ".prefab" => Prefab(File.ReadAllLines(file)),
                _ => null
            };
            if (o != null) o.name = Path.GetFileNameWithoutExtension(file);
            return cache[path] = o;
        }

        // The width and height stand in the PNG's header, big-endian at bytes 16 and 20.
        static Texture2D PngSize(byte[] png) =>
            new Texture2D(png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19], png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]);

        // Each line is "Name: Component Component ...", indented two spaces a level under its parent.
        // The prefab is not in the scene until it is instantiated.
        static GameObject Prefab(string[] lines)
        {
            List<GameObject> levels = new List<GameObject>();
            foreach (string line in lines.Where(l => l.Trim().Length > 0))
            {
                int depth = (line.Length - line.TrimStart().Length) / 2;
                string[] parts = line.Trim().Split(':');
                GameObject g = new GameObject(parts[0].Trim(), false);
                foreach (string type in parts[1].Split(' ', StringSplitOptions.RemoveEmptyEntries))
                {
                    Component c = g.AddComponent(type);
                    if (c is MeshFilter f) f.mesh = Mesh.Quad();
                }
                if (depth > 0) g.transform.SetParent(levels[depth - 1].transform);
                if (levels.Count > depth) levels[depth] = g; else levels.Add(g);
            }
            return levels[0];
        }
    }

    public class WWWForm
    {
        internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();
        internal readonly Dictionary<string, (byte[] data, string fileName)> files = new Dictionary<string, (byte[], string)>();
        public void AddField(string fieldName, string value) => fields[fieldName] = value;
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) => files[fieldName] = (contents, fileName);
    }
}
