/*
 * Computes a difficulty factor from the wave and the next prestige level's wave threshold.
 */
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
	public class PrestigesMgr : TSingleton<PrestigesMgr>
	{
		private GameData m_GameData;

		public override void OnSingletonInit()
		{
			base.OnSingletonInit();
			m_GameData = DataClassHandler<GameData>.data;
		}

		// 获取难度系数
		public float GetDifficultyFactor()
		{
			int threshold = GetPrestigeThreshold(m_GameData.prestiges + 1);
			if (DataClassHandler<GameData>.data.wave <= threshold)
			{
				return 1f;
			}

			// Each wave past the threshold adds 0.1: threshold 50 and wave 55 give 1.5.
			return 1f + (m_GameData.wave - threshold) * 0.1f;
		}

		public int GetPrestigeThreshold(int lvl)
		{
			// Levels past the table's end use its last row.
			if (lvl >= TDPrestigesTable.count)
			{
				lvl = TDPrestigesTable.count - 1;
			}

			return TDPrestigesTable.GetData(lvl).waveThreshold;
		}
	}
}
