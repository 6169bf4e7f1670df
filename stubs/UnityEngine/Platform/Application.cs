// Stand-in for UnityEngine.Application, SystemLanguage, PlayerPrefs, Resources, TextAsset, WWW and GUIUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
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
        static SystemLanguage? language;

        // UNITY_PERSISTENT_DATA_PATH, else ~/.tiltgame; the folder is created.
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p))
                    p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".tiltgame");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        // UNITY_SYSTEM_LANGUAGE (an enum name such as "French"), else English; settable by the stand-in.
        public static SystemLanguage systemLanguage
        {
            get
            {
                if (language == null)
                    language = Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE"), true,
                        out SystemLanguage l) ? l : SystemLanguage.English;
                return language.Value;
            }
            set { language = value; }
        }

        public static int targetFrameRate { get; set; } = -1;
        public static string version => "1.0";

        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    // Kept in memory and written to playerprefs.json in persistentDataPath on every change.
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Store Data
        {
            get
            {
                if (store == null)
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                return store;
            }
        }

        // Stand-in API: forget the cached values so the next call re-reads the file.
        public static void Reload() => store = null;

        public static bool HasKey(string key) =>
            Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);

        public static int GetInt(string key) => Data.ints.TryGetValue(key, out int v) ? v : 0;
        public static float GetFloat(string key) => Data.floats.TryGetValue(key, out float v) ? v : 0f;
        public static string GetString(string key) => Data.strings.TryGetValue(key, out string v) ? v : "";

        public static void SetInt(string key, int value) { Remove(key); Data.ints[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Remove(key); Data.floats[key] = value; Save(); }
        public static void SetString(string key, string value) { Remove(key); Data.strings[key] = value; Save(); }

        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));

        static void Remove(string key)
        {
            Data.ints.Remove(key);
            Data.floats.Remove(key);
            Data.strings.Remove(key);
        }
    }

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset(string text) { content = text; }
        public string text => content;
    }

    public static class Resources
    {
        // Reads AppContext.BaseDirectory/Resources/<path>.txt, .json or .bytes as a TextAsset; null if absent.
        public static Object Load(string path)
        {
            foreach (string ext in new[] { ".txt", ".json", ".bytes" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }
    }

    // Reads a file:// URL or a plain path at once, so isDone is already true.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public WWW(string url)
        {
            string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
            try
            {
                bytes = File.ReadAllBytes(path);
                text = File.ReadAllText(path);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
            {
                bytes = new byte[0];
                text = "";
                error = "Cannot read " + url + ": " + e.Message;
            }
        }

        public bool isDone => true;
        public string text { get; }
        public byte[] bytes { get; }
        public string error { get; }
        public override bool keepWaiting => false;
        public void Dispose() { }
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }
}
