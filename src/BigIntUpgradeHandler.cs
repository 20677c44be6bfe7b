/*
 * Upgrade handler that exposes a float effect value and a BigInteger update price, and prices each
 * level geometrically from the item's table row. Its own value calculation is empty, so subclasses
 * supply the effect value.
 */
using System.Globalization;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class BigIntUpgradeHandler : UpgradeHandler
    {
        public float effectValue
        {
            get
            {
                return m_EffectValue;
            }
        }

        public BigInteger updatePrice
        {
            get
            {
                return m_UpdatePrice;
            }
        }

        protected float m_EffectValue;
        protected BigInteger m_UpdatePrice;

        protected override void CalculateValue()
        {
        }

        protected override void CalculatePrice()
        {
            // Price is initPrice × priceRate^level, truncated to long. For example, initPrice
            // "100", priceRate "1.5" and level 2 give 100 × 2.25 = 225. The rate is parsed with
            // the invariant culture, so a dot decimal reads the same on every machine.
            m_Price = (long)(int.Parse(m_Info.GetData().initPrice) * Mathf.Pow(float.Parse(m_Info.GetData().priceRate, CultureInfo.InvariantCulture), m_Info.GetItemLevel()));
        }
    }
}
