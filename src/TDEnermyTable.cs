/*
 * Keeps enemy rows parsed from a byte buffer in a static dictionary keyed by id and a static list
 * in file order. Parse, registered through metaData under the table name, clears both stores and
 * then reads, de-duplicates and stores one TDEnermy per row. Reload just re-runs Parse, and count,
 * dataList and GetData read the shared stores.
 */
using System.Collections.Generic;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
	public static class TDEnermyTable
	{
		private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse,"enermy");
		public static TDTableMetaData metaData
		{
			get {return m_MetaData;}
		}
	
		private static DTableOnParse m_CallBack;
		static Dictionary<int, TDEnermy> m_DataCache = new Dictionary<int, TDEnermy>();
		static List<TDEnermy> m_DataList = new List<TDEnermy>();
		private static void CompleteRowAdd(TDEnermy tdData)
		{
		}
		
		
		/// <summary>
		/// Each row becomes a fresh TDEnermy, so objects stored by an earlier parse are not
		/// modified, only dropped from the stores.
		/// </summary>
		public static void Parse(byte[] fileData)
		{
			m_DataCache.Clear();
			m_DataList.Clear();
			
			DataStreamReader dataR = new DataStreamReader(fileData);
			
			int rowCount = dataR.GetRowCount();
			int[] filedIndex = dataR.GetFieldIndex(TDEnermy.GetFieldHeadIndex());
			for (int i = 0;i < rowCount;i++)
			{
				TDEnermy memberInstance = new TDEnermy();
				memberInstance.ReadRow(dataR,filedIndex);
				OnAddRow(memberInstance);
                memberInstance.Reset();
                CompleteRowAdd(memberInstance);
			}
			Log.i(string.Format("Parse Success TDEnermy"));
		}

		private static void OnAddRow(TDEnermy memberInstance)
		{
			var key = memberInstance.id ;
			if (m_DataCache.ContainsKey(key))
			{
				Log.e(string.Format("Invaild,  TDEnermyTable Id already exists {0}",key));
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

		public static List<TDEnermy> dataList
		{
			get
			{
				return m_DataList;
			}
		}

		public static TDEnermy GetData(int key)
		{
			// A missing key yields null plus a logged warning, so callers must check the result
			// for null.
			if (m_DataCache.ContainsKey(key))
			{
				return m_DataCache[key];
			}
	
			Log.w(string.Format("Can't find key {0} in TDEnermy",key));
			return null;
		}
	}	
}
