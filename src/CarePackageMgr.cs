/*
 * Spawns care package drops along randomly chosen ways once the player has prestiged or wave + 1
 * has reached 12. A cooldown of 90–270 seconds is drawn at init and by ResetSpawnTime. Tick counts
 * it down and, when it passes zero, marks a package available and spawns one; after that no
 * countdown runs until ResetSpawnTime is called again. Random packages come from the table entries
 * unlocked by the current prestige and wave. The free level-up package is spawned on request, at
 * most once until its flag is cleared.
 */
using System.Collections.Generic;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class CarePackageMgr : TMonoSingleton<CarePackageMgr>
    {
        /// <summary>
        /// Ways assigned in the inspector; OnSingletonInit finds each way's waypoints before any
        /// spawn uses them.
        /// </summary>
        [SerializeField] private List<Way> m_LstWays;
        /// <summary>
        /// Scratch list reused by GetRndType to hold the eligible entries; it is cleared on every
        /// call.
        /// </summary>
        private List<TDCarePackage> m_LstRandomType = new List<TDCarePackage>();

        private float m_CoolTime;

        /// <summary>
        /// True from the moment a timed package spawns until ResetSpawnTime; while it is true, Tick
        /// stops counting down.
        /// </summary>
        private bool m_CareAvaliable;

        /// <summary>
        /// Stops SpwanFreeLevelup from spawning a second free level-up package. UpgradeHandler
        /// clears it through IsShowFreeLevelup after a rewarded ad succeeds.
        /// </summary>
        private bool m_IsShowFreeLevelup;

        public bool IsShowFreeLevelup
        {
            set
            {
                m_IsShowFreeLevelup = value;
            }
        }
        public override void OnSingletonInit()
        {
            base.OnSingletonInit();
            m_IsShowFreeLevelup = false;
            for (int i = 0; i < m_LstWays.Count; i++)
            {
                m_LstWays[i].FindWayPoints();
            }
            ResetSpawnTime();
        }

        public void ResetSpawnTime()
        {
            // Seconds until the next timed spawn.
            m_CoolTime = RandomHelper.Range(90f, 270f);
            m_CareAvaliable = false;
        }

        public void Tick(float time)
        {
            if(DataClassHandler<GameData>.data.prestiges != 0 || DataClassHandler<GameData>.data.wave+1 >= 12)
            {
                if (!m_CareAvaliable)
                {
                    m_CoolTime -= time;
                    if (m_CoolTime < 0)
                    {
                        m_CareAvaliable = true;
                        SpawnCarePackage();
                    }
                }
            }
        }

        public void SpwanFreeLevelup()
        {
            if (m_IsShowFreeLevelup)
            {
                return;
            }
            // Passing the entry directly skips the random unlock filter in GetRndType.
            SpawnCarePackage(TDCarePackageTable.GetData(5));
            m_IsShowFreeLevelup = true;
        }

        public void SpawnCarePackage(TDCarePackage tdCare = null)
        {
            // Only randomly chosen drops are recycled at their way's end. Explicitly passed
            // drops are not.
            bool needRecyle = false;
            if (tdCare == null)
            {
                tdCare = GetRndType(DataClassHandler<GameData>.data.wave, DataClassHandler<GameData>.data.prestiges);
                needRecyle = true;
            }

            if (tdCare != null)
            {
                GameObject go = GameObjectPoolMgr.S.Allocate("CarePackageItem");
                go.transform.SetParent(GameplayMgr.S.trsRootEntity);
                CarePackageItem item = go.GetComponent<CarePackageItem>();
                item.Init(m_LstWays[RandomHelper.Range(0, m_LstWays.Count)], tdCare, needRecyle);
            }
        }

        private TDCarePackage GetRndType(long wave, long prestige)
        {
            // Both counters are incremented before comparing. A save with prestiges 0 and wave 4
            // is therefore checked as prestige 1, wave 5.
            wave++;
            prestige++;
            m_LstRandomType.Clear();
            for (int i = 0; i < TDCarePackageTable.count; i++)
            {
                // Entries with a negative unlockPrestige are never picked at random.
                if (TDCarePackageTable.dataList[i].unlockPrestige >= 0)
                {
                    // An entry unlocked at an earlier prestige is always eligible; one unlocked at
                    // the current prestige also needs the wave to have reached unlockWave. For
                    // example, with stored prestige 0 (compared as 1), an entry with
                    // unlockPrestige 1 and unlockWave 10 qualifies from stored wave 9.
                    if (TDCarePackageTable.dataList[i].unlockPrestige < prestige)
                    {
                        m_LstRandomType.Add(TDCarePackageTable.dataList[i]);
                    }
                    else if (prestige == TDCarePackageTable.dataList[i].unlockPrestige &&
                        wave >= TDCarePackageTable.dataList[i].unlockWave)
                    {
                        m_LstRandomType.Add(TDCarePackageTable.dataList[i]);
                    }
                }
            }
            if (m_LstRandomType.Count != 0)
            {
                int rnd = RandomHelper.Range(0, m_LstRandomType.Count);
                return m_LstRandomType[rnd];
            }
            else
            {
                // Null makes SpawnCarePackage spawn nothing.
                return null;
            }
        }
    }
}
