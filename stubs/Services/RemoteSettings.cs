// Stand-in for UnityEngine.RemoteSettings (Unity's remote config): no values unless the host or a test sets them, or a JSON object file named by UNITY_REMOTE_SETTINGS holds them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();
        public static event UpdatedEventHandler Updated;

        static Dictionary<string, object> values;

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    string file = Environment.GetEnvironmentVariable("UNITY_REMOTE_SETTINGS");
                    if (!string.IsNullOrEmpty(file))
                    {
                        // Remote settings never throw to the game: a file that cannot be read gives no values.
                        try
                        {
                            using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
                            foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                                values[p.Name] = p.Value.ValueKind switch
                                {
                                    JsonValueKind.Number => p.Value.TryGetInt64(out long l) ? l : (object)p.Value.GetDouble(),
                                    JsonValueKind.True => true,
                                    JsonValueKind.False => false,
                                    _ => p.Value.ToString()
                                };
                        }
                        catch (Exception e)
                        {
                            Debug.LogError("RemoteSettings: cannot read " + file + " (" + e.Message + "); the defaults apply");
                        }
                    }
                }
                return values;
            }
        }

        // Stand-in: replaces every value, as a fetched configuration would, and raises Updated.
        public static void SetValues(IDictionary<string, object> newValues)
        {
            values = new Dictionary<string, object>(newValues);
            Updated?.Invoke();
        }

        public static int GetCount() => Values.Count;

        public static int GetInt(string key, int defaultValue = 0)
            => Values.TryGetValue(key, out object v) ? Convert.ToInt32(v, CultureInfo.InvariantCulture) : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f)
            => Values.TryGetValue(key, out object v) ? Convert.ToSingle(v, CultureInfo.InvariantCulture) : defaultValue;
    }
}
