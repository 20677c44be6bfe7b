/*
 * Upgrade handler exposing an int effect value; its value calculation is empty, so the value stays
 * 0 unless a subclass sets it.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
	public class IntUpgradeHandler : UpgradeHandler
	{
		public int effectValue
		{
			get
			{
				return m_EffectValue;
			}
		}

		protected int m_EffectValue;

		protected override void CalculateValue()
		{
		}
	}

}
