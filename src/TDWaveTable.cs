/*
 * Keeps the parsed wave table in static storage. Parse, registered with TDTableMetaData under
 * "wave", clears the stores and reads each row into a new TDWave. It files each row by id in a
 * dictionary and in file order in a list. Reload parses again, and GetData looks rows up by id.
 */
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    public static class TDWaveTable
    {
        // table meta data
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "wave");
        private static Dictionary<int, TDWave> m_DataCache = new Dictionary<int, TDWave>();
        private static List<TDWave> m_DataList = new List<TDWave>();

        /// <summary>
        /// Runs after each row is read; it does nothing for this table.
        /// </summary>
        private static void CompleteRowAdd(TDWave tdData)
        {

        }

        public static TDTableMetaData metaData { get { return m_MetaData; } }

        // parse file data to data table
        public static void Parse(byte[] fileData)
        {
            // Clearing first makes a reparse replace the table instead of appending to it.
            m_DataCache.Clear();
            m_DataList.Clear();

            var dataR = new DataStreamReader(fileData);
            int i_rowCount = dataR.GetRowCount();

            // 获取当前文件所有首部字段及对应的索引
            var filedIndex = dataR.GetFieldIndex(TDWave.GetFieldHeadIndex());

            for (int i = 0; i < i_rowCount; ++i)
            {
                // must new a instance here ,change readonly to private set
                var memberInstance = new TDWave();

                memberInstance.ReadRow(dataR, filedIndex);

                OnAddRow(memberInstance);

                memberInstance.Reset();

                // 数据行每一行装载完毕会运行此方法
                // 注意区分 OnAddRow(将数据加入缓存)的方法
                CompleteRowAdd(memberInstance);
            }

            Log.i(string.Format("Parse Success TDWave"));
        }

        private static void OnAddRow(TDWave memberInstance)
        {
            int keyId = memberInstance.id;

            // A repeated id keeps the first row; later ones are logged and left out of both
            // stores, so count equals the list length.
            if (m_DataCache.ContainsKey(keyId))
            {
                Log.e(string.Format("Invaild,  TDWaveTable Id already exists {0}", keyId));
            }
            else
            {
                m_DataCache.Add(keyId, memberInstance);
                m_DataList.Add(memberInstance);
            }
        }

        public static void Reload(byte[] fileData)
        {
            Parse(fileData);
        }

        public static int count { get { return m_DataCache.Count; } }

        /// <summary>
        /// Returns the stored list itself, not a copy, so changes made by callers change the table.
        /// </summary>
        public static List<TDWave> dataList { get { return m_DataList; } }

        /// <summary>
        /// Returns null and logs a warning when the id is absent.
        /// </summary>
        public static TDWave GetData(int key)
        {
            if (m_DataCache.ContainsKey(key))
            {
                return m_DataCache[key];
            }
            else
            {
                Log.w(string.Format("Can't find key {0} in TDWave", key));
                return null;
            }
        }
    }
}
