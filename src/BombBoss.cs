/*
 * A boss that counts only a tenth of incoming damage and calls GenerateClones from a 10 second
 * scaled timer, posted with count -1, to place three sub-bosses at random spots below itself.
 * While it is enabled, each Bomb event plays an effect and feeds a fixed amount of damage through
 * Hit. Death cancels the timer, marks the level dead and completes it two seconds later.
 */
using System;
using System.Collections.Generic;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class BombBoss : BossBase
    {
        /// <summary>
        /// Set to 10% of the bar. HitByBomb passes a tenth of it to Hit, which divides by ten
        /// again, so each bomb removes 0.1%: a bar of 10000 gives 1000, then Hit(100), then 10
        /// counted.
        /// </summary>
        private double m_DamageDealtByBomb;
        /// <summary>
        /// -1 means no timer has been posted yet.
        /// </summary>
        private int m_IntTimer = -1;

        public void HitByBomb(int key, params object[] prama)
        {
            EffectControl.S.PlayBombEffect(this.transform.position, "FireworkRed");
            this.Hit(m_DamageDealtByBomb / 10);


        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Paired with the UnRegister in OnDisable, so a recycled boss stops reacting to Bomb
            // events.
            EventSystem.S.Register(EventID.Bomb, HitByBomb);

        }

        protected override void OnDisable()
        {
            base.OnDisable();
            EventSystem.S.UnRegister(EventID.Bomb, HitByBomb);

        }

        public override void InitBoss(BossType type, double hp)
        {
            base.InitBoss(type, hp);

            m_EnermyId = 4;

            m_Hit = SpawnMgr.S.GetWaveTotalHit(DataClassHandler<GameData>.data.wave + 1);

            m_InitHp = m_TotalLife * m_TdBossConfig.hpFactor;
            m_InitHitHp = 0;

            m_DamageDealtByBomb = m_InitHp * 0.1;

            // Cancels any timer left from an earlier InitBoss on this object before posting a new
            // one.
            Timer.S.Cancel(m_IntTimer);


            m_IntTimer = Timer.S.Post2Scale(count =>
                {
                    GenerateClones();
                }, 10f, -1);

            UpdateTxt();

        }


        protected void GenerateClones()
        {
            for (var i = 0; i < 3; i++)
            {
                // The hp of -1 is not used by BombSubBoss.InitBoss, which derives its own life.
                var subBoss = SpawnMgr.S.SpwanBoss(BossType.BOMBSUB, -1d) as BombSubBoss;
                subBoss.transform.position = GetRandomPos(this.transform.position);
            }
        }

        private Vector3 GetRandomPos(Vector3 lastPos)
        {
            // x falls within 40% of MaxPoxX either side of centre, y falls 1 to 2 units below the
            // boss, and z is 0.
            float xRandom = UnityEngine.Random.Range(-SpawnMgr.S.MaxPoxX * 0.4f, SpawnMgr.S.MaxPoxX * 0.4f);
            float offsetY = UnityEngine.Random.Range(1f, 2f);
            float yRandom = lastPos.y - offsetY;

            return new Vector3(xRandom, yRandom);
        }

        public override void Hit(double damage)
        {
            if (m_IsDie)
            {
                return;
            }
            // Only a tenth of each hit counts toward death, while the coins still use the full
            // damage.
            m_InitHitHp += damage / 10;
            SpawnMgr.S.CreateCoins(transform.position, 1, (long)damage, true);
            if ((long)m_InitHitHp >= (long)m_InitHp)
            {
                Timer.S.Cancel(m_IntTimer);

                m_ColliderEnermy = new List<EnermyBase>();
                LevelMgr.S.LevelState = LevelState.Die;
                m_IsDie = true;
                this.CallWithDelay(() =>
                    {
                        GameObjectPoolMgr.S.Recycle(gameObject);
                        EffectControl.S.PlayBombEffect(this.transform.position, "FireworkRed");
                        AudioMgr.S.PlaySound("iceball");
                        EventSystem.S.Send(EventID.DestoryAllEnermy);
                        LevelMgr.S.LevelComplete();
                    }, 2f);
            }
            else
            {
                UpdateTxt();
            }
        }


    }
}
