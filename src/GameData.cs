using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// The save (JSON through DataClassHandler&lt;GameData&gt;): progress, coins, planes, upgrades
    /// and the stamps of the timed offers. Coins are decimal strings and stamps milliseconds since
    /// 1970 as strings ("0" for none). The helpers and countdowns are rebuilt at each load.
    /// </summary>
    public class GameData : IDataClass
    {
        #region Saved state
        public int wave;
        public int prestiges;
        public long relifeDiamond;
        public int spCoins;
        public int commandLevel;
        public double commandExp;
        public double freeLevelupXp;

        public string coins = "0";
        public string bankCoins = "0";
        public double bankCoinsPart;

        public List<TowerData> lstTowerData = new List<TowerData>();
        public List<UpgradeInfo> skillUpgrades = new List<UpgradeInfo>();
        public List<UpgradeInfo> lstPrestigeUpgrades = new List<UpgradeInfo>();

        public SignData signData = new SignData();

        public int giftCount;
        public string giftDay = "";
        public string giftTimeStamp = "0";
        public string boostTimeStap = "0";
        public string speedupTimeStamp = "0";
        public string lastPlayTimeString = "0";
        #endregion

        private const int OFFER_SECONDS = 180;

        private UpgradeInfoHelper m_SkillHelper;
        private UpgradeInfoHelper m_PrestigeHelper;
        private int m_GiftTimerID = -1;
        private int m_BoostTimerID = -1;
        private int m_SpeedUpTimerID = -1;

        #region IDataClass
        public void InitWithEmptyData()
        {
            for (int i = 0; i < 4; i++)
            {
                lstTowerData.Add(new TowerData { m_Index = i, m_CurrentSkill = -1 });
            }
            lastPlayTimeString = "0";
            signData.StartRecord();
            CompleteFromTable();
        }

        /// <summary>
        /// Completes a loaded save from the tables, refills the gifts on the first start of a day
        /// and starts the countdowns from the stamps.
        /// </summary>
        public void OnDataLoadFinish()
        {
            if (m_SkillHelper == null)
            {
                CompleteFromTable();
            }

            string today = SignData.Today();
            if (giftDay != today)
            {
                giftDay = today;
                int dailyCount = TDConstTable.QueryInt(ConstType.DAILY_GIFT_COUNT);
                if (giftCount != dailyCount)
                {
                    giftCount = dailyCount;
                    EventSystem.S.Send(EventID.OnGiftCountChange);
                }
            }

            m_GiftTimerID = StartCountdown(m_GiftTimerID, OFFER_SECONDS - GameExtensions.GetSecFromTimestamps(giftTimeStamp), EventID.UpdateGiftTime);
            UpdateBoostTime();
            m_SpeedUpTimerID = StartCountdown(m_SpeedUpTimerID, GameExtensions.GetLeftFromTimestamp(speedupTimeStamp), EventID.UpdateSpeedUpTime);
        }

        private void CompleteFromTable()
        {
            for (int i = 0; i < lstTowerData.Count; i++)
            {
                lstTowerData[i].Init();
            }
            m_SkillHelper = new UpgradeInfoHelper("Player", skillUpgrades);
            m_SkillHelper.InitAsTable();
            m_PrestigeHelper = new UpgradeInfoHelper("Prestige", lstPrestigeUpgrades);
            m_PrestigeHelper.InitAsTable();
        }
        #endregion

        #region Progress
        public void AddWave()
        {
            wave++;
            EventSystem.S.Send(EventID.OnWaveAdd);
        }

        /// <summary>
        /// Prestige: one more prestige and wave + 1 relife diamonds; wave, coins and plane
        /// upgrades start again from 0 (the wave's listeners get OnWaveAdd too).
        /// </summary>
        public void ReLife()
        {
            prestiges++;
            relifeDiamond += wave + 1;
            wave = 0;
            coins = "0";
            for (int i = 0; i < lstTowerData.Count; i++)
            {
                lstTowerData[i].ReLife();
            }
            EventSystem.S.Send(EventID.UpdateRelifeDiamond);
            EventSystem.S.Send(EventID.ReLife);
            EventSystem.S.Send(EventID.OnWaveAdd);
            EventSystem.S.Send(EventID.OnCoinsAdd, false);
        }

        public void AddSpCoins(int count)
        {
            spCoins += count;
        }

        /// <summary>
        /// Counts commander XP towards the next free level-up package and spawns it once
        /// FREE_LEVELUP_XP has been gathered since the last one.
        /// </summary>
        public void CheckFreeUpgrade(double xp)
        {
            freeLevelupXp += xp;
            if (freeLevelupXp >= TDConstTable.QueryFloat(ConstType.FREE_LEVELUP_XP))
            {
                freeLevelupXp = 0;
                CarePackageMgr.S.SpwanFreeLevelup();
            }
        }

        public UpgradeHandler GetSkillHandler(SkillType skillType)
        {
            return m_SkillHelper.GetHandlerByKey(skillType.ToString());
        }

        public UpgradeHandler GetPreHandlerByKey(string key)
        {
            return m_PrestigeHelper.GetHandlerByKey(key);
        }
        #endregion

        #region Coins
        public BigInteger GetCoins()
        {
            return new BigInteger(coins);
        }

        /// <summary>
        /// Adds (or with a negative count takes) coins as given, sending no event.
        /// </summary>
        public void AddGoldCount(BigInteger count)
        {
            coins = (GetCoins() + count).ToString();
        }

        /// <summary>
        /// The current prestige's coin bonus factor.
        /// </summary>
        public int GetPrestigesConiRate()
        {
            return TDPrestigesTable.GetData(prestiges).bonusFactor;
        }

        public BigInteger GetBankCoinsNum()
        {
            return new BigInteger(bankCoins);
        }

        /// <summary>
        /// Puts BANK_COINS_RATE of coins that enemies paid in the bank; fractions wait in
        /// bankCoinsPart until they make a whole coin.
        /// </summary>
        public void AddBankShare(long paidCoins)
        {
            bankCoinsPart += paidCoins * (double)TDConstTable.QueryFloat(ConstType.BANK_COINS_RATE);
            long whole = (long)bankCoinsPart;
            if (whole < 1)
            {
                return;
            }
            bankCoinsPart -= whole;
            bankCoins = (GetBankCoinsNum() + new BigInteger(whole)).ToString();
            EventSystem.S.Send(EventID.OnBankCoinsChange);
        }
        #endregion

        #region Timed offers
        public int GetGiftCount()
        {
            return giftCount;
        }

        public void CostGiftCount(int count)
        {
            giftCount -= count;
            EventSystem.S.Send(EventID.OnGiftCountChange);
        }

        /// <summary>
        /// Starts the wait for the next gift now.
        /// </summary>
        public void ResetGiftTime()
        {
            giftTimeStamp = GameExtensions.GetTimeStamp();
            m_GiftTimerID = StartCountdown(m_GiftTimerID, OFFER_SECONDS, EventID.UpdateGiftTime);
        }

        /// <summary>
        /// (Re)starts the boost countdown from boostTimeStap; a boost lasts 180 s.
        /// </summary>
        public void UpdateBoostTime()
        {
            m_BoostTimerID = StartCountdown(m_BoostTimerID, OFFER_SECONDS - GameExtensions.GetSecFromTimestamps(boostTimeStap), EventID.UpdateBoostTime);
        }

        /// <summary>
        /// Moves the speed-up end SPEEDUP_TIME seconds later (from now when it has passed).
        /// </summary>
        public void AddSpeedUpTime()
        {
            long now = long.Parse(GameExtensions.GetTimeStamp());
            long end = System.Math.Max(long.Parse(speedupTimeStamp), now);
            speedupTimeStamp = (end + TDConstTable.QueryInt(ConstType.SPEEDUP_TIME) * 1000L).ToString();
            m_SpeedUpTimerID = StartCountdown(m_SpeedUpTimerID, GameExtensions.GetLeftFromTimestamp(speedupTimeStamp), EventID.UpdateSpeedUpTime);
        }

        public void SetLastPlayTime(string timeStamp)
        {
            lastPlayTimeString = timeStamp;
        }

        /// <summary>
        /// Replaces a countdown: sends the seconds left now and once a second (real time) until
        /// it sends 0. Returns the timer id, or -1 when nothing is left.
        /// </summary>
        private int StartCountdown(int timerID, int seconds, EventID eventID)
        {
            Timer.S.Cancel(timerID);
            if (seconds <= 0)
            {
                return -1;
            }
            EventSystem.S.Send(eventID, seconds);
            return Timer.S.Post2Really(count =>
            {
                EventSystem.S.Send(eventID, seconds - count);
            }, 1, seconds);
        }
        #endregion
    }
}
