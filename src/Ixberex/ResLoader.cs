using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Loads assets by file name from anywhere under the resources root (or by a path under it,
    /// with or without a leading "Resources/").
    /// </summary>
    public class ResLoader
    {
        private const string RESOURCES_PREFIX = "Resources/";

        private readonly string m_Name;
        private readonly List<string> m_Queue = new List<string>();

        private ResLoader(string name)
        {
            m_Name = name;
        }

        public static ResLoader Allocate(string name)
        {
            return new ResLoader(name);
        }

        /// <summary>
        /// The asset, or null (logged as an error) when there is none of that name.
        /// </summary>
        public object LoadSync(string assetName)
        {
            string path = assetName.StartsWith(RESOURCES_PREFIX) ? assetName.Substring(RESOURCES_PREFIX.Length) : assetName;
            if (!path.Contains("/"))
            {
                path = ResMgr.S.GetAssetPath(path);
            }
            Object asset = path == null ? null : Resources.Load(path);
            if (asset == null)
            {
                Log.e(string.Format("ResLoader {0}: no asset {1}", m_Name, assetName));
                return null;
            }
            return asset;
        }

        /// <summary>
        /// Loads every asset queued by <see cref="Add2Load"/>.
        /// </summary>
        public void LoadSync()
        {
            string[] names = m_Queue.ToArray();
            m_Queue.Clear();
            for (int i = 0; i < names.Length; i++)
            {
                LoadSync(names[i]);
            }
        }

        public void Add2Load(string assetName)
        {
            m_Queue.Add(assetName);
        }

        /// <summary>
        /// The sprite of that name; the atlas name is not a file here.
        /// </summary>
        public Sprite FindSprite(string atlasName, string spriteName)
        {
            return LoadSync(spriteName) as Sprite;
        }
    }
}
