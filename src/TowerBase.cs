/*
 * Drives one tower. It turns its speed and power upgrade levels into a fire interval and per-shot
 * damage through SpawnMgr, and Update fires at the nearest enemy within radius 10 whenever the
 * interval has elapsed. RegistData must be called before Update runs, since it sets the data and
 * handlers used there. Skill events for bullet speed, damage rate and the small partner planes
 * carry a PlaneItem, and they change this tower only when its towerData matches. Each shot sends
 * aim angles for the main and both sub positions, then spawns one bullet, plus one from each sub
 * position while the partner planes are open.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Ixberex;

namespace SydaTia.Game
{
    public class TowerBase : MonoBehaviour
    {
        public Vector3 Rotation
        {
            get
            {
                return m_Rotation;
            }
        }

        public int SpeedLevel
        {
            get
            {
                return m_SpeedHandler.Info.GetItemLevel();
            }
        }
        public int PowerLevel
        {
            get
            {
                return m_PowerHandler.Info.GetItemLevel();
            }
        }

        /// <summary>
        /// Seconds since the last shot. It resets only when a target is found, so an idle tower
        /// fires as soon as an enemy enters range.
        /// </summary>
        private double m_CurrentHitTime;
        private long m_HitDamage;
        private double m_HitSpeed;
        /// <summary>
        /// Shots per second implied by the unclamped speed; used to keep total damage when the
        /// interval is clamped.
        /// </summary>
        private double m_BulletsPerSec;
        /// <summary>
        /// Seconds between shots: the clamped speed times the skill speed scale.
        /// </summary>
        private double m_HitInterval = 1f;
        /// <summary>
        /// Bullet-speed skill scale, 1 outside the skill. It multiplies the interval, so values
        /// below 1 shorten it.
        /// </summary>
        private double m_HitSpeedScale = 1.0f;
        /// <summary>
        /// Damage multiplier from the damage-up skill; 1 when the skill is inactive.
        /// </summary>
        private double m_DamageRate = 1.0f;
        private TowerData m_Data;
        private EnermyBase m_ClosestEnermy;
        private BigIntUpgradeHandler m_SpeedHandler;
        private BigIntUpgradeHandler m_PowerHandler;
        /// <summary>
        /// World positions set by SetSubTowerPos. Partner bullets start here, and the sub-plane aim
        /// angles are measured from here.
        /// </summary>
        private Vector3 m_LeftSubTower;
        private Vector3 m_RightSubTower;
        private bool m_IsOpenSmallPlane;
        /// <summary>
        /// Makes up for the 0.1-second floor on the interval; see OnUpdateSpeed.
        /// </summary>
        private double m_ExcessDmgMultiplier = 1.0f;

        private Vector3 m_Rotation = Vector3.zero;

        private void Awake()
        {
            // These handlers compare the event's plane against m_Data, which RegistData sets.
            EventSystem.S.Register(EventID.OnOpenSmallPlanePartner, UpdateSmallPlaneState);
            EventSystem.S.Register(EventID.OnBulletSpeedScale, UpdateBulletSpeedScale);
            EventSystem.S.Register(EventID.OnDamageRateChange, UpdateDamageRate);
        }

        void UpdateBulletSpeedScale(int key, params object[] param)
        {
            if (param != null && param.Length > 1)
            {
                // Payload is (float scale, PlaneItem plane), as sent by the speed-up skill.
                float speedScale = (float)param[0];
                PlaneItem item = param[1] as PlaneItem;
                if (item.towerData == m_Data)
                {
                    m_HitSpeedScale = speedScale;
                }
                // Runs even when another tower's plane sent the event; an unchanged scale gives
                // the same interval.
                OnUpdateSpeed();
            }
        }

        /// <summary>
        /// Expects param[0] as a float rate and param[1] as the PlaneItem. Only the matching tower
        /// stores it, and it multiplies the damage of every bullet the tower fires.
        /// </summary>
        void UpdateDamageRate(int key, params object[] param)
        {
            if (param != null && param.Length > 1)
            {
                PlaneItem item = param[1] as PlaneItem;
                if (item.towerData == m_Data)
                {
                    m_DamageRate = (float)param[0];
                }
            }
        }

        public void SetSubTowerPos(Vector3 left, Vector3 right)
        {
            m_LeftSubTower = left;
            m_RightSubTower = right;
        }

        void UpdateSmallPlaneState(int key, params object[] param)
        {
            if (param != null && param.Length > 1)
            {
                PlaneItem item = param[1] as PlaneItem;
                if (item.towerData != m_Data)
                {
                    return;
                }

                // True opens the partner planes and plays the call effect at both sub positions;
                // false only stops the extra bullets.
                m_IsOpenSmallPlane = (bool)param[0];

                if (m_IsOpenSmallPlane)
                {
                    EffectControl.S.PlayEffect("CallSkillEffect", m_LeftSubTower, false);
                    EffectControl.S.PlayEffect("CallSkillEffect", m_RightSubTower, false);
                }
            }
        }

        public void RegistData(TowerData data)
        {
            m_Data = data;
            // The entries under 'TowerSpeed' and 'TowerPower' must be BigIntUpgradeHandler or a
            // subclass for these casts to succeed.
            m_SpeedHandler = (BigIntUpgradeHandler)data.GetHandlerByKey("TowerSpeed");
            m_PowerHandler = (BigIntUpgradeHandler)data.GetHandlerByKey("TowerPower");
            // Subscribing keeps interval and damage current after each upgrade, and the two direct
            // calls set them for the current levels now.
            m_SpeedHandler.On_ActionUpdateValue += OnUpdateSpeed;
            m_PowerHandler.On_ActionUpdateValue += OnUpdatePower;
            OnUpdateSpeed();
            OnUpdatePower();
        }

        void OnUpdateSpeed()
        {
            // Seconds per shot for the current speed level.
            m_HitSpeed = SpawnMgr.S.GetAttSpeedAppliedByMinSpeed(m_SpeedHandler.Info.GetItemLevel());

            m_BulletsPerSec = 1 / m_HitSpeed;

            // The interval is floored at 0.1 s, and the lost fire rate becomes extra damage. For
            // example, a speed of 0.05 s means 20 shots per second, so the interval becomes 0.1
            // and damage is multiplied by 20 / 10 = 2, keeping damage per second the same.
            if (m_HitSpeed < 0.1)
            {
                m_HitSpeed = 0.1;
                m_ExcessDmgMultiplier = m_BulletsPerSec /10f;
            }

            // The scale is applied after the floor, so a skill scale below 1 can bring the
            // interval under 0.1.
            m_HitInterval = m_HitSpeed * m_HitSpeedScale;
        }

        void OnUpdatePower()
        {
            m_HitDamage = SpawnMgr.S.GetAttDamageAppliedByMinSpeed(m_PowerHandler.Info.GetItemLevel());
        }

        void Update()
        {
            // No firing while the level state is Die.
            if (LevelMgr.S.LevelState == LevelState.Die)
            {
                return;
            }

            // A tower whose total level is 0 does not fire.
            if (TowerMgr.S.GetTotalLevel(m_Data.m_Index) == 0)
            {
                return;
            }

            m_CurrentHitTime += Time.deltaTime;
            // Checked once per frame, so the tower fires at most one shot per frame.
            if (m_CurrentHitTime > m_HitInterval)
            {
                if (SearchClosestEnermy())
                {
                    m_CurrentHitTime = 0;
                    Fire();
                }
            }
        }

        bool SearchClosestEnermy()
        {
            // Every 2D collider within radius 10 of the tower. Only those carrying EnermyBase
            // count, and the nearest by squared distance wins, which needs no square root to
            // compare.
            Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, 10f);
            m_ClosestEnermy = null;

            float closestDst = float.MaxValue;
            for (int i = 0; i < cols.Length; i++)
            {
                EnermyBase enermyBase = cols[i].GetComponent<EnermyBase>();

                if (enermyBase != null)
                {
                    float dst = (enermyBase.transform.position - transform.position).sqrMagnitude;

                    if (dst < closestDst)
                    {
                        closestDst = dst;
                        m_ClosestEnermy = enermyBase;
                    }
                }
            }

            return m_ClosestEnermy != null;
        }

        void Fire()
        {
            if (m_ClosestEnermy != null)
            {
                // Signed angles around +Z from straight up (+Y) to the target, measured from the
                // tower and from each sub position. They are sent so the plane and sub-plane
                // visuals face the enemy.
                var angle = GameExtensions.AngleSigned(new Vector3(0, 1, 0), m_ClosestEnermy.transform.position - transform.position, new Vector3(0, 0, 1));
                var leftAngle = GameExtensions.AngleSigned(new Vector3(0, 1, 0), m_ClosestEnermy.transform.position - m_LeftSubTower, new Vector3(0, 0, 1));
                var rightAngle = GameExtensions.AngleSigned(new Vector3(0, 1, 0), m_ClosestEnermy.transform.position - m_RightSubTower, new Vector3(0, 0, 1));
                m_Rotation = new Vector3(0, 0, angle);
                EventSystem.S.Send(EventID.UpdatePlaneRotation, m_Data.m_Index, angle);
                EventSystem.S.Send(EventID.UpdateSubPlaneRotation, new RotationFixInfo(m_Data.m_Index, leftAngle, rightAngle));

                // A roll below TowerMgr's crit rate doubles the main bullet's damage; a rate of
                // 0.25 crits about one shot in four.
                int crit = 1;
                if (RandomHelper.Range(0f, 1f) < TowerMgr.S.GetCritRate())
                {
                    crit = 2;
                }

                // Damage is base × excess multiplier × skill rate × crit. For example, 100 base,
                // multiplier 2, rate 1.5 and a crit give 600.
                SpawnMgr.S.CreateBullect(m_HitDamage * m_ExcessDmgMultiplier * m_DamageRate * crit, transform.position, m_ClosestEnermy, angle, "Bullect");
                if (m_IsOpenSmallPlane)
                {
                    // Partner bullets use the main angle rather than the sub-position angles, and
                    // never crit.
                    SpawnMgr.S.CreateBullect(m_HitDamage * m_ExcessDmgMultiplier * m_DamageRate, m_LeftSubTower, m_ClosestEnermy, angle, "Bullect");
                    SpawnMgr.S.CreateBullect(m_HitDamage * m_ExcessDmgMultiplier * m_DamageRate, m_RightSubTower, m_ClosestEnermy, angle, "Bullect");
                }

                AudioMgr.S.PlaySound("shoot");
            }
        }
    }
}
