using System;
using System.Collections.Generic;

namespace Ixberex
{
    /// <summary>
    /// A registered panel: its id, its prefab path (formatted into <see cref="PREFIX_PATH"/>) and
    /// whether a closed instance is kept for the next open.
    /// </summary>
    public class PanelData
    {
        /// <summary>
        /// The panel prefab path template; {0} takes the registered path.
        /// </summary>
        public static string PREFIX_PATH = "{0}";

        public int uiID;
        public string path;
        /// <summary>
        /// 0: destroyed on close; above 0: kept (deactivated) and reused.
        /// </summary>
        public int cacheCount;
    }

    /// <summary>
    /// Page prefabs share the panels' path template in this game.
    /// </summary>
    public class PageData
    {
        public static string PREFIX_PATH = "{0}";
    }

    /// <summary>
    /// The table of panels that <see cref="UIMgr"/> can open, by id (an int or any enum).
    /// </summary>
    public static class UIDataTable
    {
        private static readonly Dictionary<int, PanelData> m_Panels = new Dictionary<int, PanelData>();
        /// <summary>
        /// Asset-bundle mode for the panels registered next.
        /// </summary>
        public static void SetABMode(bool isABMode)
        {
            // Every panel loads from Resources on this host, so the mode changes nothing.
        }

        /// <summary>
        /// Registers a panel. The panel class comes from its prefab, so <paramref name="panelType"/>
        /// may be null; every panel the game opens has one instance at a time
        /// (<paramref name="singleton"/>).
        /// </summary>
        public static void AddPanelData<T>(T uiID, Type panelType, string path, bool singleton, int cache) where T : IConvertible
        {
            PanelData data = new PanelData();
            data.uiID = Convert.ToInt32(uiID);
            data.path = path;
            data.cacheCount = cache;
            m_Panels[data.uiID] = data;
        }

        internal static PanelData Get(int uiID)
        {
            PanelData data;
            m_Panels.TryGetValue(uiID, out data);
            return data;
        }
    }
}
