/*
 * Loads skill configuration rows from a byte buffer into a static id-keyed dictionary and a static
 * list in file order. Parse clears both stores, reads every row into a new TDSkillConfig and keeps
 * only the first row for each id. metaData ties Parse to the table name, Reload re-runs it, and
 * GetData and dataList read the shared stores.
 */
using System.Collections.Generic;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
	public static class TDSkillConfigTable
	{
		private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse,"skill_config");
		public static TDTableMetaData metaData
		{
			get {return m_MetaData;}
		}

		private static DTableOnParse m_CallBack;
		static Dictionary<int, TDSkillConfig> m_DataCache = new Dictionary<int, TDSkillConfig>();
		static List<TDSkillConfig> m_DataList = new List<TDSkillConfig>();
		private static void CompleteRowAdd(TDSkillConfig tdData)
		{
		}
		
		
		public static void Parse(byte[] fileData)
		{
			m_DataCache.Clear();
			m_DataList.Clear();
			
			DataStreamReader dataR = new DataStreamReader(fileData);
			
			int rowCount = dataR.GetRowCount();
			int[] filedIndex = dataR.GetFieldIndex(TDSkillConfig.GetFieldHeadIndex());
			for (int i = 0;i < rowCount;i++)
			{
				TDSkillConfig memberInstance = new TDSkillConfig();
				memberInstance.ReadRow(dataR,filedIndex);
				OnAddRow(memberInstance);
                memberInstance.Reset();
                CompleteRowAdd(memberInstance);
			}
			Log.i(string.Format("Parse Success TDSkillConfig"));
		}

		private static void OnAddRow(TDSkillConfig memberInstance)
		{
			var key = memberInstance.id ;
			if (m_DataCache.ContainsKey(key))
			{
				Log.e(string.Format("Invaild,  TDSkillConfigTable Id already exists {0}",key));
				return;
			}
			m_DataCache.Add(key,memberInstance);
			m_DataList.Add(memberInstance);	
		}

		public static void Reload(byte[] fileData)
		{
			// Identical to calling Parse directly: every stored row is replaced by the rows of the
			// new buffer.
			Parse(fileData);
		}


		public static int count
		{
			get
			{
				return m_DataCache.Count;
			}
		}

		public static List<TDSkillConfig> dataList
		{
			get
			{
				return m_DataList;
			}
		}

		public static TDSkillConfig GetData(int key)
		{
			// Looks the id up in the dictionary, not the list. A missing id returns null after
			// logging a warning.
			if (m_DataCache.ContainsKey(key))
			{
				return m_DataCache[key];
			}
	
			Log.w(string.Format("Can't find key {0} in TDSkillConfig",key));
			return null;
		}
	}	
}
