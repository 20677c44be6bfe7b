/*
 * Indexes one group's upgrade infos by their table key, so handlers can be found by key. The
 * constructor initialises the saved infos passed in. InitAsTable then adds any table entries of
 * the same group that are still missing, creating fresh infos for them. ReLife passes the call to
 * every info in the list.
 */
using System.Collections.Generic;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
	public class UpgradeInfoHelper
	{
		public UpgradeInfoHelper(string belongKey, List<UpgradeInfo> infoList)
		{
			m_BelongKey = belongKey;
			// The list is held by reference, so items added later also appear in the caller's
			// list.
			m_UpgradeInfoList = infoList;
			m_UpgradeHandlerMap = new Dictionary<string, UpgradeHandler>();
			//初始化所有UpgradeInfo
			for (int i = 0; i < m_UpgradeInfoList.Count; i++)
			{
				m_UpgradeInfoList[i].Init(false);
				// Dictionary.Add throws on a duplicate key, so each key may appear only once among
				// the infos passed in.
				m_UpgradeHandlerMap.Add(m_UpgradeInfoList[i].GetData().key, m_UpgradeInfoList[i].GetHandler());
			}
		}

		List<UpgradeInfo> m_UpgradeInfoList;
		string m_BelongKey;
		Dictionary<string,UpgradeHandler> m_UpgradeHandlerMap;

		/// <summary>
		/// 初始数据表的所有数据
		/// </summary>
		public bool InitAsTable()
		{
			List<TDUpgradeItem> dataList = TDUpgradeItemTable.dataList;
			bool result = false;
			for (int i = 0; i < dataList.Count; i++)
			{
				var item = dataList[i];
				if (item.belong == m_BelongKey)
				{
					// Keys already present are skipped, so a second call adds nothing; the result
					// tells whether anything was added.
					if (!m_UpgradeHandlerMap.ContainsKey(item.key))
                    {
						AddItem(item);
                        result = true;
					}
				}
			}
			return result;
		}

		public UpgradeHandler GetHandlerByKey(string key)
		{
			UpgradeHandler result;
			if (m_UpgradeHandlerMap.TryGetValue(key,out result))
			{
				return result;
			}
			// Null for a key that was never added.
			return null;
		}

		protected void AddItem(TDUpgradeItem data) {
			UpgradeInfo info = new UpgradeInfo();
			info.SetItemID(data.id);
			// New infos get Init(true), whereas the loaded infos in the constructor get
			// Init(false).
			info.Init(true);
			m_UpgradeInfoList.Add(info);
			m_UpgradeHandlerMap.Add(data.key, info.GetHandler());
		}

		public void ReLife()
        {
			for (int i = 0; i < m_UpgradeInfoList.Count; i++)
			{
				m_UpgradeInfoList[i].ReLife();
			}
		}
	}

}
