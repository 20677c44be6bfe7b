/*
 * Holds one row of the upgrade-item table plus per-level skill data. ReadRow fills the private
 * fields from a DataStreamReader through a column map built from GetFieldHeadIndex, so the file's
 * column order does not matter. For skill rows, whose Belong is "Player", InitData splits the
 * matching skill config's '|'-separated rates and prices into lists, and the level getters clamp a
 * level into those lists. The skill config is found by Key each time it is needed, so ReadRow must
 * run before InitData or any skill lookup.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    /// 
    ///Id	Key	Belong	Handler	ButtonUpdater	InitValue	ValueRate	InitPrice	PriceRate	Icon	EffectName	UnlockReqLv	CostType	Des	SubDes
    /// </summary>
    public class TDUpgradeItem
    {
        /// <summary>
        /// Indexed by level and filled only by InitData; they stay null for rows where it has not
        /// run.
        /// </summary>
        public List<float> level_EffectValueMap;
        public List<float> level_SkillDurMap;
        public List<long> level_UpgradeCostMap;

        public void InitData()
        {
            var skillData = GetSkillDataByKey();
            // These strings come from the skill config row, not from this row's own ValueRate or
            // PriceRate columns; "10|20|30" becomes [10, 20, 30]. InvariantCulture makes "." the
            // decimal mark whatever the device locale.
            level_EffectValueMap = skillData.valueRate.Split('|').Select(s => Convert.ToSingle(s, CultureInfo.InvariantCulture)).ToList<float>();
            level_SkillDurMap = skillData.durationRate.Split('|').Select(s => Convert.ToSingle(s, CultureInfo.InvariantCulture)).ToList<float>();
            level_UpgradeCostMap = skillData.priceRate.Split('|').Select(s => Convert.ToInt64(s)).ToList<long>();

        }


        /// <summary>
        /// Clamping makes a level below 0 read the first entry and a level past the end read the
        /// last.
        /// </summary>
        public float GetCurEffectValueGrowRateByLevel(int level)
        {
            level = Mathf.Clamp(level, 0, level_EffectValueMap.Count - 1);
            return level_EffectValueMap[level];
        }

        public float GetCurDurGrowRateByLevel(int level)
        {
            level = Mathf.Clamp(level, 0, level_SkillDurMap.Count - 1);
            return level_SkillDurMap[level];
        }

        /// <summary>
        /// Adds the percentage rates of every level below the clamped level and scales initValue by
        /// them. Rates [10, 20, 30] with initValue 50 and level 2 give 50 × (1 + 30 / 100) = 65,
        /// and level 0 gives initValue. Since the level clamps to Count - 1, the largest total
        /// covers entries 0 through Count - 2.
        /// </summary>
        public float GetEffectValueByLevel(int level)
        {
            level = Mathf.Clamp(level, 0, level_EffectValueMap.Count - 1);
            var totalRate = 0f;
            for (var i = 0; i < level; i++)
            {
                totalRate += level_EffectValueMap[i];
            }
            return GetSkillDataByKey().initValue * (1 + totalRate / 100);
        }

        /// <summary>
        /// Uses the same accumulation as the effect value, applied to the skill's initDuration with
        /// the duration rates.
        /// </summary>
        public float GetDurationValueByLevel(int level)
        {
            level = Mathf.Clamp(level, 0, level_SkillDurMap.Count - 1);
            var totalRate = 0f;
            for (var i = 0; i < level; i++)
            {
                totalRate += level_SkillDurMap[i];
            }
            return GetSkillDataByKey().initDuration * (1 + totalRate / 100);
        }

        /// <summary>
        /// Returns the price entry at the clamped level itself, not a running total.
        /// </summary>
        public long GetUpgradeCostByLevel(int level)
        {
            var lv = Mathf.Clamp(level, 0, level_UpgradeCostMap.Count - 1);
            return level_UpgradeCostMap[lv];
        }

        /// <summary>
        ///  重置状态，以防不同项目在调用InitConfigs的时候单列无法释放的情况
        /// （例如几个项目资源存储路径不一样）
        /// 注意：具体子类中的重置方法只需重置从本地加载的变量即可
        /// </summary>
        public void Reset()
        {
        }
        /// <summary>
        /// Only rows whose belong is exactly "Player" count as skills; the others get an empty
        /// skillName and SkillType.Max.
        /// </summary>
        private bool isSkill => belong == "Player";
        public string skillName => isSkill ? GetSkillDataByKey().name : string.Empty;
        public float coolDownTime => GetSkillDataByKey().coolDownTime;
        /// <summary>
        /// Enum.Parse needs the key to be a SkillType member name and throws otherwise, so every
        /// Player row's Key must match one.
        /// </summary>
        public SkillType skillType => isSkill ? (SkillType)Enum.Parse(typeof(SkillType),key) : SkillType.Max;

        /// <summary>
        /// Scans TDSkillConfigTable.dataList on each call and returns the first config with the
        /// same key, or null if none matches. skillName and coolDownTime repeat this scan on every
        /// read.
        /// </summary>
        public TDSkillConfig GetSkillDataByKey()
        {
            return TDSkillConfigTable.dataList.FirstOrDefault(data => data.key == key);
        }
        private  EInt m_Id = 0;
        public int id { get { return m_Id; } }
        private  string m_Key;
        public string key { get { return m_Key; } }

        private string m_Belong;
        public string belong { get { return m_Belong; } }

        private string m_Handler;
        public string handler { get { return m_Handler; } }

        private string m_ButtonUpdater;
        public string buttonUpdater { get { return m_ButtonUpdater; } }

        private string m_InitValue;
        public string initValue { get { return m_InitValue; } }

        private string m_ValueRate;
        public string valueRate { get { return m_ValueRate; } }

        private string m_InitPrice;
        public string initPrice { get { return m_InitPrice; } }

        private string m_PriceRate;
        public string priceRate { get { return m_PriceRate; } }

        private string m_Icon;
        public string icon { get { return m_Icon; } }

        private string m_EffectName;
        public string effectName { get { return m_EffectName; } }

        private  EInt m_UnlockReqLv = 0;
        public int unlockReqLv { get { return m_UnlockReqLv; } }

        private  EInt m_CostType = 0;
        public int costType { get { return m_CostType; } }

        private string m_Des;
        public string des { get { return m_Des; } }

        private string m_SubDes;
        public string subDes { get { return m_SubDes; } }

        /// <summary>
        /// MoreFieldOnRow yields the file column of the next field on the row, or -1 when the row
        /// ends. filedIndex turns that column into one of the field codes from GetFieldHeadIndex,
        /// and the matching case reads the value. Columns absent from the file leave their fields
        /// at 0 or null.
        /// </summary>
        public void ReadRow(DataStreamReader dataR , int[] filedIndex)
        {
            int headIndex = 0;
            while(true)
            {
                headIndex = dataR.MoreFieldOnRow();
                //1.没有下一个字段了
                if (-1 == headIndex)
                {
                    break;
                }
                // Case numbers must stay equal to the codes in GetFieldHeadIndex, since the column
                // map is built from it.
                switch (filedIndex[headIndex])
                {
                        case 0:
                    m_Id = dataR.ReadInt();
                break;
                        case 1:
                    m_Key = dataR.ReadString();
                break;
                        case 2:
                    m_Belong = dataR.ReadString();
                break;
                        case 3:
                    m_Handler = dataR.ReadString();
                break;
                        case 4:
                    m_ButtonUpdater = dataR.ReadString();
                break;
                        case 5:
                    m_InitValue = dataR.ReadString();
                break;
                        case 6:
                    m_ValueRate = dataR.ReadString();
                break;
                        case 7:
                    m_InitPrice = dataR.ReadString();
                break;
                        case 8:
                    m_PriceRate = dataR.ReadString();
                break;
                        case 9:
                    m_Icon = dataR.ReadString();
                break;
                        case 10:
                    m_EffectName = dataR.ReadString();
                break;
                        case 11:
                    m_UnlockReqLv = dataR.ReadInt();
                break;
                        case 12:
                    m_CostType = dataR.ReadInt();
                break;
                        case 13:
                    m_Des = dataR.ReadString();
                break;
                        case 14:
                    m_SubDes = dataR.ReadString();
                break;
                    default:
                    break;
                }

            }

        }

        /// <summary>
        /// Builds a fresh header-name to field-code map on each call. Adding or renaming a column
        /// means updating both this map and the switch in ReadRow.
        /// </summary>
        public static Dictionary<string,int> GetFieldHeadIndex()
        {
            Dictionary<string,int> dicHeadIndex = new Dictionary<string, int>(15);
            dicHeadIndex.Add("Id", 0);
            dicHeadIndex.Add("Key", 1);
            dicHeadIndex.Add("Belong", 2);
            dicHeadIndex.Add("Handler", 3);
            dicHeadIndex.Add("ButtonUpdater", 4);
            dicHeadIndex.Add("InitValue", 5);
            dicHeadIndex.Add("ValueRate", 6);
            dicHeadIndex.Add("InitPrice", 7);
            dicHeadIndex.Add("PriceRate", 8);
            dicHeadIndex.Add("Icon", 9);
            dicHeadIndex.Add("EffectName", 10);
            dicHeadIndex.Add("UnlockReqLv", 11);
            dicHeadIndex.Add("CostType", 12);
            dicHeadIndex.Add("Des", 13);
            dicHeadIndex.Add("SubDes", 14);

            return dicHeadIndex;
        }

    }
}
