/*
 * A singleton that spawns pooled towers and indexes them and their total levels by tower data
 * index. It also derives values over all towers, such as damage per speed, total level, crit rate,
 * the cheapest upgrade and coin amounts. Each frame it checks for an enemy near the base line and
 * broadcasts whether it is close. Lookups by index need CreateTower to have run first for that
 * index.
 */
using DG.Tweening;
using Ixberex;
using System.Collections.Generic;
using UnityEngine;
using QuickEngine.Extensions;

namespace SydaTia.Game
{
    public class TowerMgr : TMonoSingleton<TowerMgr>
    {
        /// <summary>
        /// Tower data in creation order; the lowest-level and highest-price searches read this
        /// list, while CalGiftRewardCoin reads saved game data instead.
        /// </summary>
        List<TowerData> m_LstTowerData = new List<TowerData>();
        // Tower实例引用
        List<TowerBase> m_LstTower = new List<TowerBase>();
        // 以下两个字典容器，都是以Tower的Index 为键存值
        // 存Towrbase
        Dictionary<int, TowerBase> m_DicTower = new Dictionary<int, TowerBase>();
        // 总等级
        Dictionary<int, int> m_DicTowerLevel = new Dictionary<int, int>();

        private Vector3 m_DiePos = Vector3.zero;
        private Vector3 diePos
        {
            get
            {
                // A zero vector means not yet computed. The Y is then taken from the first tower
                // present, or -3.5 if none exist, and is not refreshed while nonzero.
                if (m_DiePos == Vector3.zero)
                {
                    m_DiePos = new Vector3(0, DiePostionY, 0);
                }
                return m_DiePos;
            }
        }

        public float DiePostionY
        {
            get
            {
                if (m_LstTower.Count > 0)
                {
                    return m_LstTower[0].transform.position.y;
                }
                return -3.5f;
            }
        }

        public float warningRate { get; private set; }

        /// <summary>
        /// Sets warningRate from the first enemy near the base line and sends OnWarningTips, true
        /// while it is below 1. When nothing qualifies, warningRate keeps its last value.
        /// </summary>
        void Update()
        {
            // A 5 by 3 box rotated 1.2 degrees and centred on the base line; the zero direction
            // makes it an overlap test. Only the first hit is checked for the enemy tag.
            RaycastHit2D[] raycastHit2Ds = Physics2D.BoxCastAll(diePos, new Vector2(5, 3), 1.2f, Vector2.zero);
            if (raycastHit2Ds == null || raycastHit2Ds.Length == 0)
            {
                return;
            }
            GameObject gameObj = raycastHit2Ds[0].transform.gameObject;
            if (gameObj == null || !gameObj.CompareTag("EnemyTag"))
            {
                return;
            }
            Vector2 selfPos = diePos;
            Vector2 upPos = diePos + new Vector3(0, 2, 0);
            // maxDis is always 2, so an enemy 1 unit away gives warningRate 0.5. Lerp clamps its
            // factor, so enemies 2 or more units away give 1 and no warning.
            float maxDis = Vector2.Distance(selfPos, upPos);
            float newDis = Vector2.Distance(selfPos, gameObj.transform.position);
            warningRate = Mathf.Lerp(0, 1, newDis / maxDis);
            EventSystem.S.Send(EventID.OnWarningTips, warningRate < 1);
        }
        public override void OnSingletonInit()
        {
            base.OnSingletonInit();
        }
        public TowerBase CreateTower(TowerData data, Vector3 pos)
        {
            m_LstTowerData.Add(data);
            // 获取一个GameObject 放置在Logic节点下我们创建的Tower节点下，并设置位置
            GameObject go = GameObjectPoolMgr.S.Allocate("Tower");
            go.transform.SetParent(GameplayMgr.S.trsRootTower);
            go.transform.position = pos;

            // 获取TowerBase脚本
            TowerBase tower = go.GetComponent<TowerBase>();

            // 将数据注册进TowerBase脚本中
            tower.RegistData(data);

            // 将Tower实例增加Tower列表中
            m_LstTower.Add(tower);

            // 将Tower实例存到字典1中，下标为数据中存好的Index
            m_DicTower.TryAddKey(data.m_Index, tower);

            // 将数据存到字典2中，下标为数据中存好的Index
            m_DicTowerLevel.TryAddKey(data.m_Index, 0);

            // Both dictionaries are keyed by data.m_Index, which UseSkillByTowerId, AddTotalLevel
            // and GetTotalLevel take as their id.
            return tower;
        }

        public void UseSkillByTowerId(int id)
        {
            AudioMgr.S.PlaySound("skill1");
            // The dictionary indexer throws KeyNotFoundException when no tower was created with
            // this index.
            EffectControl.S.PlayLineSkill(m_DicTower[id].transform.position, m_DicTower[id].Rotation);
        }

        // 获取攻击值
        public double GetTapDamage()
        {
            // Sums damage divided by speed value over every tower: towers with 10/2 and 6/3 give 5
            // + 2 = 7. With no towers, it returns 0.
            double attDamageValue = 0;
            double attSpeedValue = 0;
            double tapDamage = 0;
            int count = m_LstTower.Count;
            for (int i = 0; i < count; i++)
            {
                attDamageValue = SpawnMgr.S.GetAttDamageValue(m_LstTower[i].PowerLevel);
                attSpeedValue = SpawnMgr.S.GetAttSpeedValue(m_LstTower[i].SpeedLevel);
                tapDamage += (attDamageValue / attSpeedValue);
            }
            return tapDamage;
        }

        public double GetHighestDmg()
        {
            // Uses the same per-tower ratio as GetTapDamage but keeps the largest. Starting at 0
            // means the result is 0 when there are no towers.
            double highestDmg = 0;
            double dmg = 0;
            int count = m_LstTower.Count;
            for (int i = 0; i < count; i++)
            {
                double attDamageValue = SpawnMgr.S.GetAttDamageValue(m_LstTower[i].PowerLevel);
                double attSpeedValue = SpawnMgr.S.GetAttSpeedValue(m_LstTower[i].SpeedLevel);
                dmg = (attDamageValue / attSpeedValue);
                if (dmg > highestDmg)
                {
                    highestDmg = dmg;
                }
            }
            return highestDmg;
        }

        /// <summary>
        /// Replaces the stored level rather than adding to it, and creates the entry if the id is
        /// new.
        /// </summary>
        public void AddTotalLevel(int id, int level)
        {
            // 修改字典2中指定位置的数据
            m_DicTowerLevel[id] = level;
        }

        public int GetTotalLevel(int id)
        {
            return m_DicTowerLevel[id];
        }

        public int GetTotalLevel()
        {
            int totalLevel = 0;
            foreach (int value in m_DicTowerLevel.Values)
            {
                totalLevel += value;
            }
            return totalLevel;
        }

        // 获取暴击率
        public float GetCritRate()
        {
            // Computes log2(commandLevel + 1) / 100: command level 3 gives log2 4 = 2, so the rate
            // is 0.02.
            return Mathf.Log((DataClassHandler<GameData>.data.commandLevel + 1), 2) / 100f;
        }

        public void CalLowestLevelTower(ref int index, ref int key)
        {
            // One shared minimum covers both the speed and power levels of all towers. Ties go to
            // the earlier tower, and to speed before power. With no towers, both refs keep the
            // caller's values.
            int lastLevel = int.MaxValue;
            int count = m_LstTowerData.Count;
            for (int i = 0; i < count; i++)
            {
                if (m_LstTowerData[i].GetHandlerByKey("TowerSpeed").Info.m_ItemLevel < lastLevel)
                {
                    lastLevel = m_LstTowerData[i].GetHandlerByKey("TowerSpeed").Info.m_ItemLevel;
                    index = m_LstTowerData[i].m_Index;
                    key = m_LstTowerData[i].GetHandlerByKey("TowerSpeed").Info.m_ItemID;
                }
                if (m_LstTowerData[i].GetHandlerByKey("TowerPower").Info.m_ItemLevel < lastLevel)
                {
                    lastLevel = m_LstTowerData[i].GetHandlerByKey("TowerPower").Info.m_ItemLevel;
                    index = m_LstTowerData[i].m_Index;
                    key = m_LstTowerData[i].GetHandlerByKey("TowerPower").Info.m_ItemID;
                }
            }
        }

        public long CalGiftRewardCoin(bool isDefault = true, long rate = 1)
        {
            long total = 0;
            // Sums the speed and power prices of every tower in saved game data.
            for (int i = 0; i < DataClassHandler<GameData>.data.lstTowerData.Count; i++)
            {
                total += DataClassHandler<GameData>.data.lstTowerData[i].GetHandlerByKey("TowerSpeed").Price;
                total += DataClassHandler<GameData>.data.lstTowerData[i].GetHandlerByKey("TowerPower").Price;
            }
            // The default case returns half the total using long division: a total of 25 gives 12.
            // Otherwise the total is multiplied by rate.
            if (isDefault)
            {
                return total / 2;
            }
            else
            {
                return total * rate;
            }
        }

        public long CalHighestUpgradePrice()
        {
            // price is set equal to max on every update, so the result is the largest speed or
            // power price, or 0 when none is above 0.
            long max = 0;
            long price = 0;
            int count = m_LstTowerData.Count;
            for (int i = 0; i < count; i++)
            {
                if (m_LstTowerData[i].GetHandlerByKey("TowerSpeed").Price > max)
                {
                    max = m_LstTowerData[i].GetHandlerByKey("TowerSpeed").Price;
                    price = max;
                }
                if (m_LstTowerData[i].GetHandlerByKey("TowerPower").Price > max)
                {
                    max = m_LstTowerData[i].GetHandlerByKey("TowerPower").Price;
                    price = max;
                }
            }
            return price;
        }
    }
}
