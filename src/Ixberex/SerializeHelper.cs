using System.IO;
using System.Text.Json;

namespace Ixberex
{
    /// <summary>
    /// Objects to and from JSON files (public fields and properties). The <c>encrypt</c> flag is
    /// always false in this game: files are plain JSON.
    /// </summary>
    public static class SerializeHelper
    {
        private static readonly JsonSerializerOptions m_Options = new JsonSerializerOptions { IncludeFields = true };

        public static void SerializeJson(string path, object obj, bool encrypt)
        {
            File.WriteAllText(path, JsonSerializer.Serialize(obj, obj.GetType(), m_Options));
        }

        public static T DeserializeJson<T>(Stream stream, bool encrypt)
        {
            return JsonSerializer.Deserialize<T>(stream, m_Options);
        }

        /// <summary>
        /// Reads the file at this path under the streaming assets folder; default when there is none.
        /// </summary>
        public static T DeserializeJsonRelativePath<T>(string relativePath, bool encrypt)
        {
            string path = FilePath.streamingAssetsPath + relativePath;
            return File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path), m_Options) : default(T);
        }
    }
}
