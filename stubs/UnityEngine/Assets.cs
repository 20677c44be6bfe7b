// Stand-in for Unity's asset types (headless): sprites, textures, materials, sounds, text, fonts.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    /// <summary>An image; headless it only has a size.</summary>
    public class Texture : Object
    {
    }

    /// <summary>A render target (only passed to OnRenderImage).</summary>
    public class RenderTexture : Texture
    {
    }

    /// <summary>
    /// A sprite made from a PNG file at 100 pixels a unit: rect in pixels, bounds in units.
    /// </summary>
    public sealed class Sprite : Object
    {
        private readonly Rect m_Rect;

        internal Sprite(string name, int width, int height)
        {
            this.name = name;
            m_Rect = new Rect { width = width, height = height };
        }

        public Rect rect { get { return m_Rect; } }

        public Bounds bounds
        {
            get { return new Bounds { size = new Vector3(m_Rect.width / 100f, m_Rect.height / 100f, 0) }; }
        }
    }

    /// <summary>A sound; headless it is never heard, but it lasts as long as its WAV data.</summary>
    public sealed class AudioClip : Object
    {
        internal float m_Length;
    }

    /// <summary>A material; headless it only keeps the float properties set on it.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        public float GetFloat(string name)
        {
            return m_Floats.TryGetValue(name, out float v) ? v : 0f;
        }

        public void SetFloat(string name, float value)
        {
            m_Floats[name] = value;
        }
    }

    /// <summary>A text file of the resources (Unity's TextAsset).</summary>
    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public byte[] bytes { get { return m_Bytes; } }

        /// <summary>The bytes as UTF-8 text, without a byte order mark.</summary>
        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }
    }

    /// <summary>A data asset (Unity's ScriptableObject); headless none is loaded.</summary>
    [Serializable]
    public class ScriptableObject : Object
    {
    }

    /// <summary>A font; headless there are no glyphs.</summary>
    public sealed class Font : Object
    {
        public bool dynamic { get { return true; } }

        public int lineHeight { get { return 0; } }
    }

    /// <summary>Drawing calls; nothing is drawn headless.</summary>
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }
    }
}
