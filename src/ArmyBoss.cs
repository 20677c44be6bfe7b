/*
 * A boss that keeps part of its life in reserve as a pool of ordinary type-0 enemies. InitBoss
 * splits the scaled life between the boss bar and that pool, and divides the pool into equal
 * batches, one per threshold step. Each time Hit drops the remaining fraction of the bar below the
 * current step, GenerateT1 places one batch around the boss. When the damage taken reaches the
 * bar, the level is marked dead, and completion follows two seconds later.
 */
using System.Collections.Generic;
using SydaTia.Game.Config;
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
	public class ArmyBoss : BossBase 
	{
		private double m_T1Hp;
		private double m_T1TotalHp;
		private int m_T1CountTotal;
		private int m_ThresholdCount;
		private int m_T1CountPerSplit;

		public override void InitBoss(BossType type, double hp)
		{
			base.InitBoss(type, hp);

			m_EnermyId = 4;

			var Att = SpawnMgr.S.GetAttDamageAppliedByMinSpeed (DataClassHandler<GameData>.data.wave + 1);
			// Life of one spawned enemy, built from the next wave's attack value, the hit count of
			// enemy row 0, difficulty and the config's normal-enemy rate.
			m_T1Hp = Att * TDEnermyTable.GetData(0).hit * PrestigesMgr.S.GetDifficultyFactor() * m_TdBossConfig.normalEnemyHpRate;
			
			m_Hit = SpawnMgr.S.GetWaveTotalHit (DataClassHandler<GameData>.data.wave + 1);
			m_InitHp = m_TotalLife * m_TdBossConfig.hpFactor;
			m_T1TotalHp = m_InitHp * m_TdBossConfig.reservedForNormal;
			m_InitHp = m_InitHp * (1 - m_TdBossConfig.reservedForNormal);
			// Example: a reserved pool of 1000 and 120 per enemy give 8 enemies; splitThreshold
			// 0.25 gives 4 steps, so each batch has 2.
			m_T1CountTotal = (int)(m_T1TotalHp / m_T1Hp);
			m_ThresholdCount = Mathf.CeilToInt(1f / m_TdBossConfig.splitThreshold);
			m_T1CountPerSplit = m_T1CountTotal / m_ThresholdCount;

			m_InitHitHp = 0;
			m_ColliderEnermy = new List<EnermyBase>();
			UpdateTxt();
		}

		public override void Hit(double damage)
		{
			if(m_IsDie){
				return;
			}
			m_InitHitHp += damage;

			SpawnMgr.S.CreateCoins(transform.position, 1, (long)damage, true);

			if((long)m_InitHitHp >= (long)m_InitHp){
				m_ColliderEnermy = new List<EnermyBase>();
				LevelMgr.S.LevelState = LevelState.Die;
				m_IsDie = true;
				this.CallWithDelay(()=>{
					GameObjectPoolMgr.S.Recycle(gameObject);
					EffectControl.S.PlayBombEffect(this.transform.position, "FireworkRed");
					AudioMgr.S.PlaySound("iceball");
					EventSystem.S.Send(EventID.DestoryAllEnermy);
					LevelMgr.S.LevelComplete();
				},2f);
			}else{
				var percent = (m_InitHp - m_InitHitHp)/m_InitHp;
				// Example: with 4 steps of 0.25 the first test is against 1.0, so the first
				// damaging hit already spawns a batch; later batches come below 0.75, 0.5 and
				// 0.25, at most one per hit.
				if(percent < m_ThresholdCount * m_TdBossConfig.splitThreshold){
					m_ThresholdCount --;
					GenerateT1();
				}
				UpdateTxt();
			}
		}

		private void GenerateT1()
		{
			var dist = 1.25f;
			var directionVector = Vector2.right;
			// Spawn points start 1.25 units to the right and turn by 180/(n-1) degrees each time,
			// so the first and last points sit 180 degrees apart.
			var angle = 180f/(m_T1CountPerSplit -1);
			for( var i = 0; i < m_T1CountPerSplit; i ++ )
			{
				var pos = transform.position + (Vector3)directionVector * dist;
				var enermy = SpawnMgr.S.SpawnEnemy(0, false);
				enermy.transform.position = pos;
				directionVector = directionVector.RotateDeg(-angle);
			}

		}


	}
}
