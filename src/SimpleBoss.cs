/*
 * A boss whose hp is split between itself and a pool of id 0 enemies. The enemies are released in
 * equal batches as the boss's own hp crosses each splitThreshold step. Its death sets the Die
 * state, then after two seconds clears every enemy and calls LevelComplete.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using Ixberex;
using UnityEngine;


namespace SydaTia.Game
{
	public class SimpleBoss : BossBase
	{
		//From config
		private double m_T1Hp;
		private double m_T1TotalHp;

		private int m_T1CountTotal;

		//Variable
		private int m_ThresholdCount;

		private int m_T1CountPerSplit;
		// Use this for initialization
		public override void InitBoss(BossType type, double hp)
		{
			base.InitBoss(type, hp);
			m_EnermyId = 4;
			// Minion hp is based on the next wave's damage.
			double damage = SpawnMgr.S.GetAttDamageAppliedByMinSpeed(DataClassHandler<GameData>.data.wave + 1);
			m_T1Hp = damage * TDEnermyTable.GetData(0).hit * PrestigesMgr.S.GetDifficultyFactor() * m_TdBossConfig.normalEnemyHpRate;
			m_Hit = SpawnMgr.S.GetWaveTotalHit(DataClassHandler<GameData>.data.wave + 1);
			m_InitHp = m_TotalLife * m_TdBossConfig.hpFactor;

			// Example: total 1000 with reservedForNormal 0.3 leaves the boss 700 and the minions
			// 300; with m_T1Hp 10 that is 30 minions, and splitThreshold 0.25 gives 4 steps of 30
			// / 4 = 7 per batch by integer division.
			m_T1TotalHp = m_InitHp * m_TdBossConfig.reservedForNormal;
			m_InitHp = m_InitHp * (1 - m_TdBossConfig.reservedForNormal);
			m_T1CountTotal = (int)(m_T1TotalHp / m_T1Hp);
			m_ThresholdCount = Mathf.CeilToInt(1 / m_TdBossConfig.splitThreshold);
			m_T1CountPerSplit = m_T1CountTotal / m_ThresholdCount;

			m_InitHitHp = 0;
			m_ColliderEnermy = new List<EnermyBase>();
			this.UpdateTxt();
		}

		public override void Hit(double damage)
		{
			if (m_IsDie)
			{
				return;
			}
			m_InitHitHp += damage;
			SpawnMgr.S.CreateCoins(transform.position, 1, (long)damage);
			if ((long)m_InitHitHp >= (long)m_InitHp)
			{
				m_ColliderEnermy = new List<EnermyBase>();
				LevelMgr.S.LevelState = LevelState.Die;
				m_IsDie = true;
				this.CallWithDelay(() =>
				{
					GameObjectPoolMgr.S.Recycle(this.gameObject);
					EffectControl.S.PlayBombEffect(transform.position, "FireworkRed");
					AudioMgr.S.PlaySound("iceball");
					EventSystem.S.Send(EventID.DestoryAllEnermy);
					LevelMgr.S.LevelComplete();
				}, 2f);	
			}
			else
			{
				double rate = (this.m_InitHp - this.m_InitHitHp) / this.m_InitHp;
				// With the values above the first threshold is 4 × 0.25 = 1.0, so the first
				// damaging hit releases a batch; one batch at most per hit.
				if (rate < m_ThresholdCount * m_TdBossConfig.splitThreshold)
				{
					m_ThresholdCount--;
					StartCoroutine(GenerateT1());
				}
				this.UpdateTxt();
			}
		}

		protected IEnumerator GenerateT1()
		{
			// Minions land within one unit of the boss.
			float radius = 1;
			var count = 0;
			var eof = new WaitForEndOfFrame();
			for (int i = 0; i < m_T1CountPerSplit; i++)
			{
				var spawnPos = this.transform.position + (Vector3)(UnityEngine.Random.insideUnitCircle * radius);
				var enermy = SpawnMgr.S.SpawnEnemy(0);
				enermy.transform.position = spawnPos;
				count++;
				// Six spawns a frame: after each sixth the rest follow at the end of the frame.
				if (count > 5)
				{
					yield return eof;
					count = 0;
				}
			}
		}
	}
}
