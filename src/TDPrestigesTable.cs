/*
 * Loads prestige rows from a byte buffer into a static dictionary keyed by id and a static list in
 * file order. Parse clears both stores, maps the header once, then reads each row into a new
 * TDPrestiges and stores it unless its id repeats. metaData exposes Parse with the table name, and
 * GetData returns null for an unknown id.
 */
using System.Collections.Generic;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
	public static class TDPrestigesTable
	{
		private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse,"prestiges");
		public static TDTableMetaData metaData
		{
			get {return m_MetaData;}
		}
	
		private static DTableOnParse m_CallBack;
		static Dictionary<int, TDPrestiges> m_DataCache = new Dictionary<int, TDPrestiges>();
		static List<TDPrestiges> m_DataList = new List<TDPrestiges>();
		private static void CompleteRowAdd(TDPrestiges tdData)
		{
		}
		
		
		public static void Parse(byte[] fileData)
		{
			m_DataCache.Clear();
			m_DataList.Clear();
			
			DataStreamReader dataR = new DataStreamReader(fileData);
			
			int rowCount = dataR.GetRowCount();
			// The header map is resolved once per parse and reused for every row, so all rows are
			// read with the same column layout.
			int[] filedIndex = dataR.GetFieldIndex(TDPrestiges.GetFieldHeadIndex());
			for (int i = 0;i < rowCount;i++)
			{
				TDPrestiges memberInstance = new TDPrestiges();
				memberInstance.ReadRow(dataR,filedIndex);
				OnAddRow(memberInstance);
                memberInstance.Reset();
                CompleteRowAdd(memberInstance);
			}
			Log.i(string.Format("Parse Success TDPrestiges"));
		}

		private static void OnAddRow(TDPrestiges memberInstance)
		{
			var key = memberInstance.id ;
			// For ids 1, 2, 2, 3 the stores end with 1, 2 and 3 in that order. The second row with
			// id 2 is logged as an error and discarded.
			if (m_DataCache.ContainsKey(key))
			{
				Log.e(string.Format("Invaild,  TDPrestigesTable Id already exists {0}",key));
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

		public static List<TDPrestiges> dataList
		{
			get
			{
				return m_DataList;
			}
		}

		public static TDPrestiges GetData(int key)
		{
			if (m_DataCache.ContainsKey(key))
			{
				return m_DataCache[key];
			}
	
			Log.w(string.Format("Can't find key {0} in TDPrestiges",key));
			return null;
		}
	}	
}
