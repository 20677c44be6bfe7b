// Stand-in for Unity's Resources (headless): assets loaded from the files under dataPath/Resources.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Headless;

namespace UnityEngine
{
    /// <summary>
    /// Loads assets from the resources root (<c>Application.dataPath + "/Resources"</c>) by a path
    /// under it without extension, typed by the file's extension: NAME.prefab.json a prefab
    /// (GameObject asset, never awake), NAME.asset.json a ScriptableObject, .png a Sprite (100
    /// pixels a unit), .wav an AudioClip, .mat a Material, .txt a TextAsset. A file loads once;
    /// later loads return the same asset. Missing: null.
    /// </summary>
    public static class Resources
    {
        private static readonly string[] s_Extensions = { ".prefab.json", ".asset.json", ".png", ".wav", ".mat", ".txt" };
        private static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
        private static Dictionary<string, string> s_Index;

        private static string Root
        {
            get { return Application.dataPath + "/Resources"; }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        /// <summary>The asset at the path whose type fits (a component: the one on a prefab).</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            foreach (string ext in s_Extensions)
            {
                Object asset = LoadFile(path + ext);
                if (asset is GameObject prefab && typeof(Component).IsAssignableFrom(systemTypeInstance))
                {
                    asset = prefab.GetComponent(systemTypeInstance);
                }
                if (systemTypeInstance.IsInstanceOfType(asset))
                {
                    return asset;
                }
            }
            return null;
        }

        /// <summary>The asset of that file name anywhere under the root (prefab JSON values name assets so).</summary>
        internal static Object LoadByName(string name, Type type)
        {
            if (s_Index == null)
            {
                s_Index = new Dictionary<string, string>();
                if (Directory.Exists(Root))
                {
                    List<string> files = new List<string>(Directory.GetFiles(Root, "*", SearchOption.AllDirectories));
                    files.Sort(StringComparer.Ordinal);
                    foreach (string file in files)
                    {
                        string rel = Path.GetRelativePath(Root, file).Replace('\\', '/');
                        foreach (string ext in s_Extensions)
                        {
                            if (rel.EndsWith(ext) && !s_Index.ContainsKey(Path.GetFileName(rel.Substring(0, rel.Length - ext.Length)) + "|" + ext))
                            {
                                s_Index[Path.GetFileName(rel.Substring(0, rel.Length - ext.Length)) + "|" + ext] = rel.Substring(0, rel.Length - ext.Length);
                            }
                        }
                    }
                }
            }
            foreach (string ext in s_Extensions)
            {
                if (s_Index.TryGetValue(name + "|" + ext, out string path))
                {
                    Object asset = Load(path, type);
                    if (asset != null)
                    {
                        return asset;
                    }
                }
            }
            return null;
        }

        private static Object LoadFile(string relative)
        {
            if (s_Loaded.TryGetValue(relative, out Object loaded))
            {
                return loaded;
            }
            string file = Root + "/" + relative;
            if (!File.Exists(file))
            {
                return null;
            }
            string name = Path.GetFileName(relative);
            name = name.Substring(0, name.IndexOf('.'));
            byte[] bytes = File.ReadAllBytes(file);
            Object asset;
            if (relative.EndsWith(".prefab.json"))
            {
                asset = PrefabLoader.LoadPrefab(new TextAsset(bytes).text, name);
            }
            else if (relative.EndsWith(".asset.json"))
            {
                asset = PrefabLoader.LoadAsset(new TextAsset(bytes).text, name);
            }
            else if (relative.EndsWith(".png"))
            {
                // The PNG header holds the width and height, big-endian, at bytes 16 and 20.
                int w = bytes.Length >= 24 ? (bytes[16] << 24) | (bytes[17] << 16) | (bytes[18] << 8) | bytes[19] : 0;
                int h = bytes.Length >= 24 ? (bytes[20] << 24) | (bytes[21] << 16) | (bytes[22] << 8) | bytes[23] : 0;
                asset = new Sprite(name, w, h);
            }
            else if (relative.EndsWith(".wav"))
            {
                asset = new AudioClip { m_Length = WavSeconds(bytes) };
            }
            else if (relative.EndsWith(".mat"))
            {
                asset = new Material();
            }
            else
            {
                asset = new TextAsset(bytes);
            }
            if (asset != null)
            {
                asset.name = name;
            }
            s_Loaded[relative] = asset;
            return asset;
        }

        /// <summary>Seconds of sound in a WAV file: the data chunk's size over the byte rate.</summary>
        private static float WavSeconds(byte[] b)
        {
            if (b.Length < 44)
            {
                return 0;
            }
            int byteRate = BitConverter.ToInt32(b, 28);
            for (int i = 12; i + 8 <= b.Length; i += 8 + BitConverter.ToInt32(b, i + 4))
            {
                if (b[i] == 'd' && b[i + 1] == 'a' && b[i + 2] == 't' && b[i + 3] == 'a')
                {
                    return byteRate > 0 ? (float)BitConverter.ToInt32(b, i + 4) / byteRate : 0;
                }
                if (BitConverter.ToInt32(b, i + 4) < 0)
                {
                    break;
                }
            }
            return 0;
        }
    }
}
