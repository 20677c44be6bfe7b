/*
 * Turns the towerConfig table bytes into rows and holds them twice, in a dictionary by id and in a
 * list in file order. metaData pairs Parse with the table name so the loader listed in
 * TDTableConfig can call it, and count and GetData then read the dictionary.
 */
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
	/// <summary>
	/// The tower milestones (table towerConfig) that SpawnMgr's damage and speed curves walk, by id
	/// from 0.
	/// </summary>
	public static class TDTowerConfigTable
	{
		private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse,"towerConfig");
		public static TDTableMetaData metaData
		{
			get {return m_MetaData;}
		}

		static Dictionary<int, TDTowerConfig> m_DataCache = new Dictionary<int, TDTowerConfig>();
		static List<TDTowerConfig> m_DataList = new List<TDTowerConfig>();

		/// <summary>
		/// Rows are cached in file order; a repeated id is logged and dropped.
		/// </summary>
		public static void Parse(byte[] fileData)
		{
			// Both stores are emptied first, so a second parse replaces the rows instead of
			// tripping the duplicate-id check on every row.
			m_DataCache.Clear();
			m_DataList.Clear();

			DataStreamReader dataR = new DataStreamReader(fileData);

			int rowCount = dataR.GetRowCount();
			int[] filedIndex = dataR.GetFieldIndex(TDTowerConfig.GetFieldHeadIndex());
			for (int i = 0;i < rowCount;i++)
			{
				TDTowerConfig memberInstance = new TDTowerConfig();
				memberInstance.ReadRow(dataR,filedIndex);
				OnAddRow(memberInstance);
				memberInstance.Reset();
			}
			Log.i(string.Format("Parse Success TDTowerConfig"));
		}

		private static void OnAddRow(TDTowerConfig memberInstance)
		{
			var key = memberInstance.id;
			if (m_DataCache.ContainsKey(key))
			{
				Log.e(string.Format("Invaild,  TDTowerConfigTable Id already exists {0}",key));
				return;
			}
			m_DataCache.Add(key,memberInstance);
			m_DataList.Add(memberInstance);
		}

		public static int count
		{
			get
			{
				// Counts distinct ids, so a dropped duplicate row is not included.
				return m_DataCache.Count;
			}
		}

		public static TDTowerConfig GetData(int key)
		{
			if (m_DataCache.ContainsKey(key))
			{
				return m_DataCache[key];
			}

			// A missing id is only logged, so callers get null and must check it.
			Log.w(string.Format("Can't find key {0} in TDTowerConfig",key));
			return null;
		}
	}
}
