/*
 * A small boss worth one enemy of the current wave, based on the hit count of enemy row 1. While
 * it is alive it circles its parent's position. When its damage reaches its life it sends the Bomb
 * event, shakes the camera, plays an effect and returns to the pool at once, without touching the
 * level state.
 */
using System.Collections.Generic;
using SydaTia.Game.Config;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class BombSubBoss : BossBase
    {
        public override void InitBoss(BossType type, double hp)
        {
            base.InitBoss(type, hp);

            m_EnermyId = 4;

            // Uses the current wave, not wave + 1 as the other bosses do.
            var Att = SpawnMgr.S.GetAttDamageAppliedByMinSpeed(DataClassHandler<GameData>.data.wave);

            m_Hit = TDEnermyTable.GetData(1).hit;
            m_InitHp = Att * m_Hit * PrestigesMgr.S.GetDifficultyFactor();
            m_InitHitHp = 0;
            m_ColliderEnermy = new List<EnermyBase>();

            // Turns off the flag that base.InitBoss has just set to true.
            m_ForceDirection = false;

            UpdateTxt();

        }

        public override void Hit(double damage)
        {
            if (m_IsDie)
            {
                return;
            }
            m_InitHitHp += damage;
            SpawnMgr.S.CreateCoins(transform.position, 1, (long)damage, true);
            if ((long)m_InitHitHp >= (long)m_InitHp)
            {
                EventSystem.S.Send(EventID.Bomb);

                GameCamMgr.S.ShakeExtraOnce(1f, 1f, 0.2f);
                EffectControl.S.PlayBombEffect(this.transform.position,"efff_die");

                m_IsDie = true;
                m_ColliderEnermy = new List<EnermyBase>();
                GameObjectPoolMgr.S.Recycle(gameObject);
            }
            else
            {
                UpdateTxt();
            }
        }

        protected override void Update()
        {
            base.Update();
            //旋转
            if(!m_IsDie){
                // 360 / 120 is 3 degrees per second around the parent, so one full circle takes
                // 120 seconds.
                transform.RotateAround(transform.parent.position,Vector3.forward,360 / 120f * Time.deltaTime);
            }
        }
    }
}
