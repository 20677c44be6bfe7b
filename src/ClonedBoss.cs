/*
 * A boss that, each time its remaining fraction falls below the next threshold step, stops moving
 * and becomes invulnerable and blinking for 2.5 seconds. It then spawns four FakeClonedBoss
 * objects below the point where it stopped, each given the boss's remaining life. Hit ignores
 * damage while the boss is dead or invulnerable. Update adds frame time to m_Time, which bounds
 * the blink loop. Death marks the level dead, and two seconds later stops coroutines, recycles the
 * boss and completes the level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ixberex;
using SydaTia.Game.Config;

namespace SydaTia.Game
{
    public class ClonedBoss : BossBase
    {
        double clonedHp;

        int t1CountTotal;
        int m_ThresholdCount;
        private Vector3 m_LastPosition;
        private bool m_IsInvulnerable;
        private float m_Time;


        public override void InitBoss(BossType type, double hp)
        {
            base.InitBoss(type, hp);

            m_EnermyId = 4;

            m_IsInvulnerable = false;

            m_Hit = SpawnMgr.S.GetWaveTotalHit(DataClassHandler<GameData>.data.wave + 1);

            m_InitHp = m_TotalLife * m_TdBossConfig.hpFactor;
            m_InitHitHp = 0;

            // Truncates where ArmyBoss rounds up: splitThreshold 0.3 gives 3 steps, tested against
            // 0.9, 0.6 and 0.3.
            m_ThresholdCount = (int)(1f / m_TdBossConfig.splitThreshold);

            UpdateTxt();
        }

        public override void Hit(double damage)
        {
            if (m_IsDie)
            {
                return;
            }

            if (m_IsInvulnerable)
            {
                return;
            }
            m_InitHitHp += damage;
            SpawnMgr.S.CreateCoins(transform.position, 1, (long)damage, true);
            if ((long)m_InitHitHp >= (long)m_InitHp)
            {
                m_ColliderEnermy = new List<EnermyBase>();
                LevelMgr.S.LevelState = LevelState.Die;
                m_IsDie = true;
                this.CallWithDelay(() =>
                    {
                        StopAllCoroutines();
                        GameObjectPoolMgr.S.Recycle(gameObject);
                        EffectControl.S.PlayBombEffect(this.transform.position, "FireworkRed");
                        AudioMgr.S.PlaySound("iceball");
                        EventSystem.S.Send(EventID.DestoryAllEnermy);
                        LevelMgr.S.LevelComplete();
                    }, 2f);
            }
            else
            {
                var percent = (m_InitHp - m_InitHitHp) / m_InitHp;
                // With a threshold of 0.25 the first test is against 1.0, so the first damaging
                // hit already starts a disappearance.
                if (percent < m_ThresholdCount * m_TdBossConfig.splitThreshold)
                {
                    m_ThresholdCount--;
                    StartCoroutine(Disappear());
                }

                UpdateTxt();
            }
        }

        protected IEnumerator Disappear()
        {
            // A speed scale of 0 halts movement for the vanish, and m_LastPosition fixes where the
            // clones will appear.
            m_SpeedScale = 0;
            m_LastPosition = transform.position;

            // Only a boss that is alive with life left waits out the 2.5 s invulnerable blink;
            // otherwise the clones spawn at once.
            if (!m_IsDie && (long)m_InitHitHp < (long)m_InitHp )
            {
                m_IsInvulnerable = true;
                StartCoroutine(Blink());
                yield return new WaitForSeconds(2.5f);
            }

            GenerateClones();

            // Movement and vulnerability come back only after the clones are placed.
            m_SpeedScale = 1;
            m_IsInvulnerable = false;
        }

        private IEnumerator Blink()
        {
            // Resetting here ties the loop to the 2.5 s wait started with it. The check runs every
            // 0.2 s, so the loop ends at about 2.6 s with the display on.
            m_Time = 0;
            // m_Time grows in Update; the display is off for 0.1 s then back on for 0.1 s.
            while (m_Time < 2.5f)
            {
                UpdateDisplay(false);
                yield return new WaitForSeconds(0.1f);
                UpdateDisplay(true);
                yield return new WaitForSeconds(0.1f);
            }
        }

        protected override void Update()
        {
            base.Update();

            m_Time += Time.deltaTime;
        }

        protected void GenerateClones()
        {
            for (var i = 0; i < 4; i++)
            {
                // Each of the four clones receives the full remaining life: a bar of 1000 with 300
                // taken gives each clone 700.
                var fakeClonedBoss = SpawnMgr.S.SpwanBoss(BossType.CLONEDFAKE, m_InitHp - m_InitHitHp) as FakeClonedBoss;
                fakeClonedBoss.transform.position = GetRandomPos(m_LastPosition);
            }
        }

        private Vector3 GetRandomPos(Vector3 lastPos)
        {
            // Same spread as in BombBoss, but measured from m_LastPosition instead of the current
            // position.
            float xRandom = UnityEngine.Random.Range(-SpawnMgr.S.MaxPoxX * 0.4f, SpawnMgr.S.MaxPoxX * 0.4f);
            float offsetY = UnityEngine.Random.Range(1f, 2f);
            float yRandom = lastPos.y - offsetY;

            return new Vector3(xRandom, yRandom);
        }
    }
}
