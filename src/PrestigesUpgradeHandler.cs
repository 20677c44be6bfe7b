/*
 * Prices prestige upgrades from a '|'-separated list of integer prices in priceRate, indexed by
 * the current level.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class PrestigesUpgradeHandler : UpgradeHandler
    {
        protected override void CalculatePrice()
        {
            //价格以|分割
            if (m_Info.GetItemLevel() < Helper.String2ListInt(m_Info.GetData().priceRate, "|").Count)
                m_Price = Helper.String2ListInt(m_Info.GetData().priceRate, "|")[m_Info.GetItemLevel()];
            else
            {
                // -1 marks that no level is left. The Price getter then recalculates on every read
                // and keeps returning -1.
                m_Price = -1;
            }
        }
    }
}
