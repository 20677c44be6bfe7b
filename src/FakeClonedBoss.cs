/*
 * A boss copy that counts each hit tenfold toward its hp and pays coins equal to the raw damage;
 * when depleted it shakes the camera and returns to the pool without changing level state.
 */
using UnityEngine;
using System.Collections.Generic;
using Ixberex;


namespace SydaTia.Game
{
	public class FakeClonedBoss : BossBase
	{
		public override void InitBoss(BossType type, double hp)
		{
			base.InitBoss(type, hp);
			m_EnermyId = 4;
			m_InitHp = hp;
			m_InitHitHp = 0;
			m_ColliderEnermy = new List<EnermyBase>();
			m_ForceDirection = false;
			m_SpeedScale = 2f;
			this.UpdateTxt();
		}

		public override void Hit(double damage)
		{
			if (m_IsDie)
			{
				return;
			}
			// Damage 3 adds 30 toward the hp, while coins still pay 3.
			m_InitHitHp += (damage * 10);
			SpawnMgr.S.CreateCoins(transform.position, 1, (long)damage);
			if ((long)m_InitHitHp >= (long)m_InitHp)
			{
				GameCamMgr.S.ShakeExtraOnce(1f, 1f, 0.2f);
				EffectControl.S.PlayBombEffect(transform.position, "efff_die");
				m_IsDie = true;
				m_ColliderEnermy = new List<EnermyBase>();
				GameObjectPoolMgr.S.Recycle(this.gameObject);
			}
			else
			{
				this.UpdateTxt();
			}
		}
	}
}
