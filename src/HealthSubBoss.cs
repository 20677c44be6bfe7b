/*
 * A healer that orbits its parent boss at 10 degrees per second and sends one GiveHp event a
 * second after InitBoss. When depleted it pays out, shakes the camera and returns to the pool.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Ixberex;


namespace SydaTia.Game
{
	public class HealthSubBoss : BossBase
	{
		public override void InitBoss(BossType type, double hp)
		{
			m_ForceDirection = false;
			m_EnermyId = 4;
			double damage = SpawnMgr.S.GetAttDamageAppliedByMinSpeed(DataClassHandler<GameData>.data.wave);
			m_Hit = TDEnermyTable.GetData(1).hit;
			// Hp matches a table id 1 enemy of the current wave.
			m_InitHp = damage * m_Hit * PrestigesMgr.S.GetDifficultyFactor();
			m_InitHitHp = 0;
			StartCoroutine(GiveHealthToMainBoss());
			m_ForceDirection = false;
			m_IsDie = false;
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
				StopCoroutine(GiveHealthToMainBoss());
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

		public IEnumerator GiveHealthToMainBoss()
		{
			yield return new WaitForSeconds(1);
			EventSystem.S.Send(EventID.GiveHp);
		}

		protected override void Update()
		{
			base.Update();
			// Needs a parent, which HealthBoss sets after spawning; the base Update still applies
			// falling and neighbour steering first.
			transform.RotateAround(transform.parent.position, Vector3.forward, 10 * Time.deltaTime);
		}
	}
}
