/*
 * Loads care package rows from a byte buffer into a dictionary keyed by id and a list in file
 * order, both static and shared by every caller. metaData carries Parse together with the table
 * name. Parse clears both stores, builds a TDCarePackage for each row via ReadRow and hands it to
 * OnAddRow. GetData serves lookups by id, logging a warning and returning null for an unknown key.
 */
using System.Collections.Generic;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
	public static class TDCarePackageTable
	{
		private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse,"carePackage");
		public static TDTableMetaData metaData
		{
			get {return m_MetaData;}
		}
	
		private static DTableOnParse m_CallBack;
		static Dictionary<int, TDCarePackage> m_DataCache = new Dictionary<int, TDCarePackage>();
		static List<TDCarePackage> m_DataList = new List<TDCarePackage>();
		private static void CompleteRowAdd(TDCarePackage tdData)
		{
		}
		
		
		public static void Parse(byte[] fileData)
		{
			m_DataCache.Clear();
			m_DataList.Clear();
			
			DataStreamReader dataR = new DataStreamReader(fileData);
			
			int rowCount = dataR.GetRowCount();
			int[] filedIndex = dataR.GetFieldIndex(TDCarePackage.GetFieldHeadIndex());
			for (int i = 0;i < rowCount;i++)
			{
				TDCarePackage memberInstance = new TDCarePackage();
				memberInstance.ReadRow(dataR,filedIndex);
				// A row can only be stored after ReadRow, because its id key is not known until
				// then.
				OnAddRow(memberInstance);
                memberInstance.Reset();
                CompleteRowAdd(memberInstance);
			}
			Log.i(string.Format("Parse Success TDCarePackage"));
		}

		private static void OnAddRow(TDCarePackage memberInstance)
		{
			var key = memberInstance.id ;
			// The dictionary and the list are always added to together, so count equals
			// dataList.Count. A repeated id is logged, and that later row is kept out of both
			// stores.
			if (m_DataCache.ContainsKey(key))
			{
				Log.e(string.Format("Invaild,  TDCarePackageTable Id already exists {0}",key));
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

		public static List<TDCarePackage> dataList
		{
			get
			{
				// Returns the live list, so changes made by a caller alter the table itself, and
				// the next Parse clears it in place.
				return m_DataList;
			}
		}

		public static TDCarePackage GetData(int key)
		{
			if (m_DataCache.ContainsKey(key))
			{
				return m_DataCache[key];
			}
	
			Log.w(string.Format("Can't find key {0} in TDCarePackage",key));
			return null;
		}
	}	
}
