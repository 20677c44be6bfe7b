using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Knows every asset under the resources root by its file name, for <see cref="ResLoader"/>:
    /// name (without extension; ".prefab.json" and ".asset.json" count as one) to the path under
    /// the root that <c>Resources.Load</c> takes. File names are unique across the root (else the
    /// first path in ordinal order wins).
    /// </summary>
    public class ResMgr : TMonoSingleton<ResMgr>
    {
        private Dictionary<string, string> m_Paths;

        public void InitResMgr()
        {
            string root = Application.dataPath + "/Resources";
            m_Paths = new Dictionary<string, string>();
            if (!Directory.Exists(root))
            {
                Log.e("No resources folder: " + root);
                return;
            }
            string[] files = Directory.GetFiles(root, "*", SearchOption.AllDirectories);
            System.Array.Sort(files, System.StringComparer.Ordinal);
            foreach (string file in files)
            {
                string relative = Path.GetRelativePath(root, file).Replace('\\', '/');
                string name = Path.GetFileName(relative);
                if (name.EndsWith(".prefab.json") || name.EndsWith(".asset.json"))
                {
                    name = Path.GetFileNameWithoutExtension(name);
                }
                name = Path.GetFileNameWithoutExtension(name);
                string dir = Path.GetDirectoryName(relative).Replace('\\', '/');
                if (!m_Paths.ContainsKey(name))
                {
                    m_Paths.Add(name, dir.Length == 0 ? name : dir + "/" + name);
                }
            }
        }

        /// <summary>
        /// The path under the root of the asset with this file name, or null.
        /// </summary>
        public string GetAssetPath(string assetName)
        {
            // Objects of the scene may load before the start process has run InitResMgr.
            if (m_Paths == null)
            {
                InitResMgr();
            }
            string path;
            return m_Paths.TryGetValue(assetName, out path) ? path : null;
        }
    }
}
