using System;
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// One saved upgrade: the upgrade-table row id and the level bought. Its handler, of the class
    /// that the row's Handler column names, does the upgrade's work.
    /// </summary>
    public class UpgradeInfo
    {
        public int m_ItemID;
        public int m_ItemLevel;

        private UpgradeHandler m_Handler;

        public void SetItemID(int id)
        {
            m_ItemID = id;
        }

        /// <summary>
        /// Builds the handler; a new upgrade starts at level 0.
        /// </summary>
        public void Init(bool isNew)
        {
            if (isNew)
            {
                m_ItemLevel = 0;
            }
            TDUpgradeItem data = GetData();
            Type type = typeof(UpgradeInfo).Assembly.GetType(typeof(UpgradeInfo).Namespace + "." + data.handler);
            m_Handler = (UpgradeHandler)Activator.CreateInstance(type);
            m_Handler.SetInfo(data, this);
        }

        public TDUpgradeItem GetData()
        {
            return TDUpgradeItemTable.GetData(m_ItemID);
        }

        public UpgradeHandler GetHandler()
        {
            return m_Handler;
        }

        public int GetItemLevel()
        {
            return m_ItemLevel;
        }

        public long GetPrice()
        {
            return m_Handler.Price;
        }

        /// <summary>
        /// Adds levels; unless free, pays the price once first (coins for cost type 0, relife
        /// diamonds otherwise), and adds nothing when the payment is refused.
        /// </summary>
        public void AddItemLevel(int count, bool free)
        {
            if (!free && !Pay(m_Handler.Price))
            {
                return;
            }
            m_ItemLevel += count;
        }

        /// <summary>
        /// Back to level 0 (prestige); the handler recomputes and tells its listeners.
        /// </summary>
        public void ReLife()
        {
            m_ItemLevel = 0;
            m_Handler.SetInfo(GetData(), this);
            m_Handler.FirePriceUpdateEvent();
            m_Handler.FireValueUpdateEvent();
        }

        private bool Pay(long price)
        {
            if (GetData().costType == 0)
            {
                return PlayerInfoMgr.AddCoins(new BigInteger(-price));
            }

            GameData data = DataClassHandler<GameData>.data;
            if (data.relifeDiamond < price)
            {
                return false;
            }
            data.relifeDiamond -= price;
            EventSystem.S.Send(EventID.UpdateRelifeDiamond);
            return true;
        }
    }
}
