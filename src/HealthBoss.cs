/*
 * A boss that spawns rings of five healer sub-bosses as its hp falls and heals itself on each
 * GiveHp event. Its death sets the Die state, then after two seconds clears every enemy and calls
 * LevelComplete. Healers it spawned are kept in a list and recycled when the boss is
 * reinitialised.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Ixberex;


namespace SydaTia.Game
{
	public class HealthBoss : BossBase
	{
		private double m_HpToBeHealed;
		private int m_ThresholdCount;
		private List<GameObject> m_LstBossSub = new List<GameObject>();
		protected override void OnEnable()
		{
			base.OnEnable();
			EventSystem.S.Register(EventID.GiveHp, GiveHp);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			EventSystem.S.UnRegister(EventID.GiveHp, GiveHp);
		}

		void GiveHp(int key, params object[] para)
		{
			EffectControl.S.PlayHealthEffect(this.transform.position + new Vector3(0f, -0.5f, 0f), "eff_Health");
			// Each event restores 1% of max hp, never going below zero damage taken; every enabled
			// HealthBoss receives it.
			m_InitHitHp -= m_HpToBeHealed;
			if (m_InitHitHp <= 0)
			{
				m_InitHitHp = 0;
			}
			this.UpdateTxt();
		}

		public override void InitBoss(BossType type, double hp)
		{
			base.InitBoss(type, hp);
			for (int i = 0; i < m_LstBossSub.Count; i++)
			{
				GameObjectPoolMgr.S.Recycle(m_LstBossSub[i].gameObject);
			}
			m_LstBossSub.Clear();
			m_EnermyId = 4;
			m_Hit = SpawnMgr.S.GetWaveTotalHit(DataClassHandler<GameData>.data.wave);
			m_InitHp = m_TotalLife * m_TdBossConfig.hpFactor;
			m_InitHitHp = 0;
			m_HpToBeHealed = m_InitHp * 0.01;
			m_ThresholdCount = 10;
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
				// Setting Die at once stops every enemy's Update during the two-second delay.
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
				// Thresholds step 1.0, 0.9, 0.8 and so on, so the first damaging hit spawns a
				// ring; each hit moves one step at most, so a first hit down to 55% only lowers
				// the count to 9.
				if (rate < m_ThresholdCount * 0.1f)
				{
					m_ThresholdCount--;
					this.GenerateHealers();
				}
				this.UpdateTxt();
			}
		}

		protected void GenerateHealers()
		{
			Vector2 dir = UnityEngine.Random.insideUnitCircle.normalized;
			for (int i = 0; i < 5; i++)
			{
				// Five healers 72 degrees apart on a radius-2 circle from a random start, parented
				// to the boss so they follow it.
				dir = dir.RotateDeg(72);
				float radius = 2;
				var healthSubBoss = SpawnMgr.S.SpwanBoss(BossType.HEALTHSUB, -1) as HealthSubBoss;
				healthSubBoss.transform.position = this.transform.position + (Vector3)dir * radius;
				healthSubBoss.transform.parent = this.transform;
				this.m_LstBossSub.Add(healthSubBoss.gameObject);
			}
		}
	}
}
