/*
 * Keeps the parsed upgrade-item table in static storage. Parse, registered through TDTableMetaData
 * under "upgradeItem", clears both stores and reads each row into a new TDUpgradeItem. It adds
 * each row by id to a dictionary and in file order to a list, then lets Player rows build their
 * per-level data. The query methods search that list or dictionary, and Reload simply parses
 * again.
 */
using System.Collections.Generic;
using System.Linq;
using Ixberex;

namespace SydaTia.Game
{
    public static class TDUpgradeItemTable
    {

        public const int MAX_SKILL_LEVEL = 10;

        // table meta data
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "upgradeItem");
        private static Dictionary<int, TDUpgradeItem> m_DataCache = new Dictionary<int, TDUpgradeItem>();
        private static List<TDUpgradeItem> m_DataList = new List<TDUpgradeItem>();

        private static void CompleteRowAdd(TDUpgradeItem tdData)
        {
            // Player rows are skills: their per-level lists come from the skill config.
            if (tdData.belong == "Player")
                tdData.InitData();
        }

        public static TDSkillConfig GetLastUnlockSkillData(int curLv)
        {
            TDSkillConfig temp = null;
            // Takes the last Player row in file order whose unlock level is at or below curLv, so
            // the result relies on rows being ordered by unlock level. With unlock levels 1, 5 and
            // 10 and curLv 7, it gives the config of the level-5 row; it gives null when none is
            // unlocked.
            var skill = dataList.Where(c => c.belong == "Player").Where(c => curLv >= c.unlockReqLv).LastOrDefault();
            if (skill != null)
            {
                temp = skill.GetSkillDataByKey();
            }

            return temp;
        }

        public static TDUpgradeItem GetDataBySkillType(SkillType skillType)
        {
            // Matches the enum name against Key and returns null when no row has it.
            return dataList.FirstOrDefault(d => d.key == skillType.ToString());
        }

        /// <summary>
        /// 根据技能类型获取技能icon 名称
        /// </summary>
        /// <param name="skillType"></param>
        /// <returns></returns>
        public static string GetIconNameBySkillType(SkillType skillType)
        {
            TDUpgradeItem itemData = dataList.FirstOrDefault(d => d.key == skillType.ToString());
            if (itemData == null)
            {
                return string.Empty;
            }

            return itemData.icon;
        }

        public static TDTableMetaData metaData { get { return m_MetaData; } }

        // parse file data to data table
        public static void Parse(byte[] fileData)
        {
            // Clearing first means a reparse replaces the table rather than adding to it.
            m_DataCache.Clear();
            m_DataList.Clear();

            var dataR = new DataStreamReader(fileData);
            int i_rowCount = dataR.GetRowCount();

            // 获取当前文件所有首部字段及对应的索引
            var filedIndex = dataR.GetFieldIndex(TDUpgradeItem.GetFieldHeadIndex());

            for (int i = 0; i < i_rowCount; ++i)
            {
                // must new a instance here ,change readonly to private set
                var memberInstance = new TDUpgradeItem();

                memberInstance.ReadRow(dataR, filedIndex);

                OnAddRow(memberInstance);

                // Reset and CompleteRowAdd run for every row read, including a row whose duplicate
                // id kept it out of the stores.
                memberInstance.Reset();

                // 数据行每一行装载完毕会运行此方法
                // 注意区分 OnAddRow(将数据加入缓存)的方法
                CompleteRowAdd(memberInstance);
            }

            Log.i(string.Format("Parse Success TDUpgradeItem"));
        }

        private static void OnAddRow(TDUpgradeItem memberInstance)
        {
            int keyId = memberInstance.id;

            // With a duplicate id the first row is kept, and later ones are logged and left out of
            // both the dictionary and the list, so count matches the list length.
            if (m_DataCache.ContainsKey(keyId))
            {
                Log.e(string.Format("Invaild,  TDUpgradeItemTable Id already exists {0}", keyId));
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
        /// Returns the stored list itself, so changes made by callers change the table.
        /// </summary>
        public static List<TDUpgradeItem> dataList { get { return m_DataList; } }

        /// <summary>
        /// A missing id logs a warning and returns null.
        /// </summary>
        public static TDUpgradeItem GetData(int key)
        {
            if (m_DataCache.ContainsKey(key))
            {
                return m_DataCache[key];
            }
            else
            {
                Log.w(string.Format("Can't find key {0} in TDUpgradeItem", key));
                return null;
            }
        }
    }
}
