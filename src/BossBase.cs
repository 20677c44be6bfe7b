/*
 * Shared boss setup, called first by each subclass. It loads the config for the type, computes
 * m_TotalLife from the next wave's hits and attack, and sets a downward move whose speed falls as
 * moveTime grows.
 */
using SydaTia.Game.Config;
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
	public class BossBase : EnermyBase{

		protected double m_TotalLife;
		protected TDBossConfig m_TdBossConfig;

		public virtual void InitBoss(BossType type, double hp)
		{
			m_IsDie = false;
			m_TdBossConfig = TDBossConfigTable.GetBossByType(type);

			m_Hit = SpawnMgr.S.GetWaveTotalHit (DataClassHandler<GameData>.data.wave + 1);
			var Att = SpawnMgr.S.GetAttDamageAppliedByMinSpeed(DataClassHandler<GameData>.data.wave + 1);
			m_TotalLife = Att * m_Hit * PrestigesMgr.S.GetDifficultyFactor() * m_TdBossConfig.moveTime / 8;
			m_TargetMovement = Vector3.down;
			m_SpeedScale = 1f;
			m_SpeedMultiplier = 1f;
			m_ExternalForce = Vector3.zero;
			// Example: moveTime 8 gives a speed of 0.875 and a total life equal to Att × hits ×
			// difficulty.
			m_Speed = 7f / m_TdBossConfig.moveTime;
			m_ForceDirection = true;

		}
	}
}
