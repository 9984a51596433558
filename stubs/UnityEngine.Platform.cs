// Stand-in for the Unity engine's platform side: time, application, screen, input, vibration,
// PlayerPrefs (a JSON file), Resources (files beside the program) and Android's Java bridge (absent here).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time, deltaTime, unscaledDeltaTime;
        public static float timeScale = 1;
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
        Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified,
        ChineseTraditional, Unknown
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static string productName = "", version = "";
        public static bool quitRequested;
        /// <summary>
        /// Only raises quitRequested for the host to read; the program keeps running, where a Unity
        /// player would close.
        /// </summary>
        public static void Quit() { quitRequested = true; }

        // The machine's UI language: the English name of its top neutral culture, Unknown where no name matches.
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo c = CultureInfo.CurrentUICulture;
                while (c.Parent != null && c.Parent.Name != "") c = c.Parent;
                return c.Name != "" && Enum.TryParse(c.EnglishName, out SystemLanguage l) && Enum.IsDefined(l)
                    ? l : SystemLanguage.Unknown;
            }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed values the host may change; Unity reports the real screen size.
        /// </summary>
        public static int width = 1080, height = 1920;
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static void SetKeyDown(KeyCode k) { keys.Add(k); }   // host: down during the next Frame only
        public static bool GetKeyDown(KeyCode k) => keys.Contains(k);
    }

    public static class Handheld
    {
        public static int vibrations;
        /// <summary>
        /// Counts calls for the host to read instead of vibrating; Engine.NewScene resets the
        /// count.
        /// </summary>
        public static void Vibrate() { vibrations++; }
    }

    // No cache: each Get reads the file and each Set writes it, so another process or test sees what was saved.
    public static class PlayerPrefs
    {
        public static string filePath = "PlayerPrefs.txt";

        static Dictionary<string, string> Read()
        {
            try { return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(filePath)) ?? new Dictionary<string, string>(); }
            catch (Exception e) when (e is IOException || e is JsonException || e is UnauthorizedAccessException) { return new Dictionary<string, string>(); }
        }
        static void Write(Dictionary<string, string> d) =>
            File.WriteAllText(filePath, JsonSerializer.Serialize(d, new JsonSerializerOptions { WriteIndented = true }));
        static void Set(string key, string value) { var d = Read(); d[key] = value; Write(d); }
        static string Get(string key) => Read().TryGetValue(key, out string v) ? v : null;

        public static bool HasKey(string key) => Read().ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) =>
            int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key) ?? defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static void DeleteAll() => Write(new Dictionary<string, string>());
    }

    public class TextAsset : Object
    {
        byte[] data = new byte[0];
        public byte[] bytes => data;
        public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');

        internal static TextAsset FromFile(string file) =>
            new TextAsset { data = File.ReadAllBytes(file), name = Path.GetFileNameWithoutExtension(file) };
    }

    public static class Resources
    {
        // The file under <program dir>/Resources whose relative path without extension is path.
        public static Object Load(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            if (!Directory.Exists(dir)) return null;
            foreach (string f in Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories))
            {
                string rel = Path.GetRelativePath(dir, f).Replace('\\', '/');
                string ext = Path.GetExtension(rel);
                // Every matching file comes back as a TextAsset, whatever its extension, and the
                // first match found wins; Unity would load an image as a texture or sprite.
                if (rel.Substring(0, rel.Length - ext.Length) == path) return TextAsset.FromFile(f);
            }
            return null;
        }
    }

    // No Java VM off Android: constructing either throws, as on a desktop.
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { throw new NotSupportedException("no Java VM: " + className); }
        public T Call<T>(string method, params object[] args) => throw new NotSupportedException();
        public T CallStatic<T>(string method, params object[] args) => throw new NotSupportedException();
        public T GetStatic<T>(string field) => throw new NotSupportedException();
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
