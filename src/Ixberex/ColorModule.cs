using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Holds the game's colour sets, the <see cref="CustomColorConfig"/> asset.
    /// </summary>
    public class ColorModule : TSingleton<ColorModule>
    {
        private CustomColorConfig m_Config;

        public void Init()
        {
            m_Config = Resources.Load<CustomColorConfig>("CustomColorConfig");
        }
    }
}
