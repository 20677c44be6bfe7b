/*
 * Holds boss configuration rows read from a byte buffer in two static stores shared by every
 * caller: a dictionary keyed by id and a list in file order. metaData pairs Parse with the table
 * name. Parse empties both stores, reads each row into a new TDBossConfig and adds it unless its
 * id was already seen. Reload only repeats Parse, and lookups by id or by boss type see whatever
 * the last parse left.
 */
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    public static class TDBossConfigTable
    {
        static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "bossConfig");
        public static TDTableMetaData metaData
        {
            get { return m_MetaData; }
        }

        private static DTableOnParse m_CallBack;
        static Dictionary<int, TDBossConfig> m_DataCache = new Dictionary<int, TDBossConfig>();
        static List<TDBossConfig> m_DataList = new List<TDBossConfig>();
        private static void CompleteRowAdd(TDBossConfig tdData)
        {
        }

        /// <summary>
        /// Scans dataList in file order and returns the first row whose key converts to the
        /// requested type. With no match it falls back to the first row, so an empty table makes
        /// dataList[0] throw ArgumentOutOfRangeException.
        /// </summary>
        public static TDBossConfig GetBossByType(BossType type)
        {
            int c = dataList.Count;
            for (int i = 0; i < c; ++i)
            {
                if (type == dataList[i].key.GetStringEnum<BossType>())
                {
                    return dataList[i];
                }
            }

            return dataList[0];
        }

		public static void Parse(byte[] fileData)
		{
			// Both stores are emptied before reading, so a reload replaces rows rather than
			// appending them. A read that throws partway leaves only the rows added so far.
			m_DataCache.Clear();
			m_DataList.Clear();

			DataStreamReader dataR = new DataStreamReader(fileData);

			int rowCount = dataR.GetRowCount();
			int[] filedIndex = dataR.GetFieldIndex(TDBossConfig.GetFieldHeadIndex());
			for (int i = 0;i < rowCount;i++)
			{
				TDBossConfig memberInstance = new TDBossConfig();
				memberInstance.ReadRow(dataR,filedIndex);
				OnAddRow(memberInstance);
                memberInstance.Reset();
                CompleteRowAdd(memberInstance);
			}
			Log.i(string.Format("Parse Success TDBossConfig"));
		}

		private static void OnAddRow(TDBossConfig memberInstance)
		{
			var key = memberInstance.id;
			// The first row with a given id wins: for ids 4, 7, 4 the stores hold 4 and 7 and
			// count is 2, while the second 4 is only logged.
			if (m_DataCache.ContainsKey(key))
			{
				Log.e(string.Format("Invaild,  TDBossConfigTable Id already exists {0}", key));
				return;
			}
			m_DataCache.Add(key,memberInstance);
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
				return m_DataCache.Count;
			}
		}

		public static List<TDBossConfig> dataList
		{
			get
			{
				return m_DataList;
			}
		}

		public static TDBossConfig GetData(int key)
		{
			if (m_DataCache.ContainsKey(key))
			{
				return m_DataCache[key];
			}
	
			Log.w(string.Format("Can't find key {0} in TDBossConfig", key));
			return null;
		}
	}
}
