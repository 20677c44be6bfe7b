/*
 * Prices the skill cooldown upgrade from the '|'-separated price list in priceRate, one entry per
 * level. Once the level runs past the list, the price becomes -1.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class SkillCDUpgradeHandler : UpgradeHandler
    {
        protected override void CalculatePrice()
        {
            if (m_Info.GetItemLevel() < Helper.String2ListInt(m_Info.GetData().priceRate, "|").Count)
                m_Price = Helper.String2ListInt(m_Info.GetData().priceRate, "|")[m_Info.GetItemLevel()];
            else
            {
                m_Price = -1;
            }
        }
    }
}
