/*
 * Base for every upgrade: it holds an item's table row and saved level info, works out price and
 * effect value through overridable hooks, and raises events when they change. SetInfo must be
 * called first, since the price, value and action checks read what it stores. A click checks
 * affordability, then either buys one level directly or, when a free level-up is pending, shows a
 * reward ad and grants three levels on success. Each purchase adds the levels, recomputes value
 * and price, and then notifies level, price and value listeners.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class UpgradeHandler
    {
        public long Price
        {
            get
            {
                // A negative price counts as not yet known and is recalculated on read. A subclass
                // that sets -1 for 'no more levels' keeps returning -1.
                if (m_Price < 0)
                    CalculatePrice();
                return m_Price;
            }
        }

        /// <summary>
        /// Set when a free level-up is offered. While it is true, a coin upgrade counts as
        /// actionable whatever the coins, and a click shows an ad instead of buying. ClickButton
        /// clears it.
        /// </summary>
        public bool freeLevelUpAvaliable;

        public System.Action On_ActionUpdateValue;
        public System.Action On_ActionUpdatePrice;
        /// <summary>
        /// Receives the number of levels just added.
        /// </summary>
        public System.Action<int> On_ActionUpdateLevel;

        public void SetInfo(TDUpgradeItem data, UpgradeInfo info)
        {
            m_Data = data;
            m_Info = info;

            // Both are computed right away, so Price and the effect value are ready as soon as the
            // info is assigned.
            CalculatePrice();
            CalculateValue();
        }

        public void FireValueUpdateEvent()
        {
            if (On_ActionUpdateValue != null)
            {
                On_ActionUpdateValue();
            }
        }

        public void FirePriceUpdateEvent()
        {
            // The price is recalculated whether or not a listener exists.
            CalculatePrice();
            if (On_ActionUpdatePrice != null)
            {
                On_ActionUpdatePrice();
            }
        }

        public TDUpgradeItem data
        {
            get
            {
                return m_Data;
            }
        }
        public UpgradeInfo Info
        {
            get
            {
                return m_Info;
            }
        }

        public virtual bool isActionAble
        {
            get
            {
                // costType 0 pays in coins. Any other type pays in relifeDiamond and also needs
                // another entry in the '|' price list.
                if (data.costType == 0)
                {
                    return PlayerInfoMgr.playerCoins >= Price || freeLevelUpAvaliable;
                }
                else
                {
                    return DataClassHandler<GameData>.data.relifeDiamond >= Price && m_Info.GetItemLevel() < Helper.String2ListInt(m_Info.GetData().priceRate, "|").Count;
                }
            }
        }

        public void ProcessClickAction()
        {
            if (isActionAble)
            {
                if (freeLevelUpAvaliable)
                {
                    // When no ad is ready, a message is shown, but the ad request below still
                    // runs.
                    if (!AdsMgr.S.GetAdInterface("Reward0").isAdReady)
                    {
                        FloatMessage.S.ShowMsg("No AD");
                    }
                    // The reward is granted only through OnAdFinishedEvent.
                    AdDisplayer.Builder().SetOnAdShowResultCallback(OnAdFinishedEvent).SetForceShow(true).SetPlacementID("MainReward").Show("FreeLevelPanel");
                }
                else
                {
                    ClickButton(1);
                }
            }
        }

        private void OnAdFinishedEvent(bool isShowSuccess, bool isRewardSuccess, string rewardID)
        {
            if (isShowSuccess && isRewardSuccess)
            {
                // Clears the care package flag so another free level-up package can spawn, then
                // grants three levels.
                CarePackageMgr.S.IsShowFreeLevelup = false;
                ClickButton(3);
            }
        }
        public virtual void ClickButton(int levelCount = 1)
        {
            // The level callback is skipped for the first purchase from level 0; it runs once the
            // level is added, so its listeners (the skill unlock check) see the new level.
            bool isLevelUp = On_ActionUpdateLevel != null && m_Info.GetItemLevel() > 0;
            // The free flag goes to the info together with the count, then is cleared so the next
            // click is a normal purchase.
            m_Info.AddItemLevel(levelCount, freeLevelUpAvaliable);
            freeLevelUpAvaliable = false;
            if (isLevelUp)
            {
                On_ActionUpdateLevel(levelCount);
            }
            // Value is recomputed first, then price, and the value event fires last, so listeners
            // see both updated.
            CalculateValue();
            FirePriceUpdateEvent();
            FireValueUpdateEvent();
        }

        protected TDUpgradeItem m_Data;
        protected UpgradeInfo m_Info;
        /// <summary>
        /// -1 until first calculated; see Price.
        /// </summary>
        protected long m_Price = -1;

        protected virtual void CalculateValue()
        {

        }

        protected virtual void CalculatePrice()
        {
            // Price of 0 for upgrades without their own rule.
            m_Price = 0;
        }
    }
}
