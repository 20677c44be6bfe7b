using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Keeps one <typeparamref name="T"/> as the game's save: JSON (public fields and properties)
    /// in <c>persistentDataPath/TYPENAME.json</c>.
    /// </summary>
    public class DataClassHandler<T> where T : class, IDataClass, new()
    {
        private static readonly JsonSerializerOptions m_Options = new JsonSerializerOptions { IncludeFields = true };

        protected static T m_Data;

        public static T data
        {
            get { return m_Data; }
        }

        private static string filePath
        {
            get { return Path.Combine(Application.persistentDataPath, typeof(T).Name + ".json"); }
        }

        /// <summary>
        /// Reads the save, or makes a new one when there is none.
        /// </summary>
        public void Load()
        {
            if (File.Exists(filePath))
            {
                m_Data = JsonSerializer.Deserialize<T>(File.ReadAllText(filePath), m_Options);
            }
            else
            {
                m_Data = new T();
                m_Data.InitWithEmptyData();
            }
            m_Data.OnDataLoadFinish();
        }

        /// <summary>
        /// Writes the save now (<paramref name="async"/> or not: the write is small).
        /// </summary>
        public static void Save(bool async = true)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(filePath, JsonSerializer.Serialize(m_Data, m_Options));
        }

        /// <summary>
        /// Saves when the application quits.
        /// </summary>
        public void EnableAutoSave()
        {
            Application.quitting += OnQuitting;
        }

        private static void OnQuitting()
        {
            Save();
        }
    }
}
