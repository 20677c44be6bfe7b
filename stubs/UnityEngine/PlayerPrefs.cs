// Stand-in for Unity's PlayerPrefs (headless): a JSON file in the persistent data path.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Small settings kept between runs: read from persistentDataPath/PlayerPrefs.json on first
    /// use, written on Save() and when the app quits.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> s_Values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                }
                return s_Values;
            }
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
        }

        /// <summary>Writes the settings to the file.</summary>
        public static void Save()
        {
            if (s_Values != null)
            {
                File.WriteAllText(FilePath, JsonSerializer.Serialize(s_Values, new JsonSerializerOptions { WriteIndented = true }));
            }
        }
    }
}
