using System.Collections.Generic;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    /// Holds task rows parsed from a byte buffer in a static dictionary keyed by id and a static
    /// list in file order, both shared by every caller. Parse, exposed through metaData with the
    /// table name, clears both stores, reads each row into a new TDTask, stores it if its id is
    /// new, then calls Reset and CompleteRowAdd on it. GetData returns null for an unknown id, and
    /// dataList hands out the live list.
    /// </summary>
    public static class TDTaskTable
    {
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "task");
        public static TDTableMetaData metaData
        {
            get { return m_MetaData; }
        }

        private static DTableOnParse m_CallBack;
        static Dictionary<int, TDTask> m_DataCache = new Dictionary<int, TDTask>();
        static List<TDTask> m_DataList = new List<TDTask>();
        private static void CompleteRowAdd(TDTask tdData)
        {
        }


        public static void Parse(byte[] fileData)
        {
            m_DataCache.Clear();
            m_DataList.Clear();

            DataStreamReader dataR = new DataStreamReader(fileData);

            int rowCount = dataR.GetRowCount();
            // The TDTask header map is turned into the column-to-field-code array once and passed
            // to ReadRow for every row.
            int[] filedIndex = dataR.GetFieldIndex(TDTask.GetFieldHeadIndex());
            for (int i = 0; i < rowCount; i++)
            {
                TDTask memberInstance = new TDTask();
                memberInstance.ReadRow(dataR, filedIndex);
                OnAddRow(memberInstance);
                memberInstance.Reset();
                CompleteRowAdd(memberInstance);
            }
            Log.i(string.Format("Parse Success TDTask"));
        }

        private static void OnAddRow(TDTask memberInstance)
        {
            // The id read from the row is the only key. A row whose Id column was absent has id 0,
            // so a second such row counts as a duplicate.
            var key = memberInstance.id;
            if (m_DataCache.ContainsKey(key))
            {
                Log.e(string.Format("Invaild,  TDTaskTable Id already exists {0}", key));
                return;
            }
            m_DataCache.Add(key, memberInstance);
            m_DataList.Add(memberInstance);
        }

        public static void Reload(byte[] fileData)
        {
            Parse(fileData);
        }


        public static int count
        {
            get
            {
                // Counts dictionary entries, which equal the list length because both are added
                // together and cleared together.
                return m_DataCache.Count;
            }
        }

        public static List<TDTask> dataList
        {
            get
            {
                return m_DataList;
            }
        }

        public static TDTask GetData(int key)
        {
            if (m_DataCache.ContainsKey(key))
            {
                return m_DataCache[key];
            }

            Log.w(string.Format("Can't find key {0} in TDTask", key));
            return null;
        }
    }
}
