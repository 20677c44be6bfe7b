/*
 * Base for skill upgrades: effect value, duration and price all come from the skill's table row at
 * the current level, and subclasses override ReleaseSkill to apply the skill. It also runs a free
 * level-up countdown of max_Timer one-second ticks and reports each tick through OnUpdateUI. The
 * skill is actionable with enough coins for the info's price, or while a free level-up is pending.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class SkillUpgradeHandler : BigIntUpgradeHandler
    {
        public virtual int max_Timer
        {
            get
            {
                return 300;
            }
        }
        public virtual int freeLvTimerCount
        {
            get
            {
                return m_Timer;
            }
            protected set
            {
                m_Timer = value;
            }
        }

        public virtual float duration
        {
            get
            {
                // Looked up on each access, so it follows the current level.
                return m_Data.GetDurationValueByLevel(m_Info.GetItemLevel());
            }
        }

        public override bool isActionAble
        {
            get
            {
                // Checks the info's price rather than the base Price property, and does not look
                // at costType.
                return PlayerInfoMgr.playerCoins >= m_Info.GetPrice() || freeLevelUpAvaliable;
            }
        }

        public System.Action OnUpdateUI;

        protected bool m_IsReleaseAble;
        /// <summary>
        /// -1 while no countdown runs; CountFreeTimer uses this to refuse to start a second one.
        /// </summary>
        protected int m_FreeLvUpTimerID = -1;
        /// <summary>
        /// Remaining countdown seconds, exposed through freeLvTimerCount.
        /// </summary>
        protected int m_Timer = 300;

        public void SetReleaseState(bool isReleaseAble)
        {
            m_IsReleaseAble = isReleaseAble;
        }

        public virtual void ReleaseSkill(PlaneItem planeItem)
        {

        }

        protected override void CalculateValue()
        {
            m_EffectValue = m_Data.GetEffectValueByLevel(m_Info.GetItemLevel());
        }

        protected override void CalculatePrice()
        {
            m_Price = m_Data.GetUpgradeCostByLevel(m_Info.GetItemLevel());
        }

        public void CountFreeTimer()
        {
            if (m_FreeLvUpTimerID != -1)
            {
                return;
            }

            // Posts max_Timer ticks one second apart, and each tick sets the remaining count to
            // max_Timer minus the tick value v. When v reaches 299, the count is put back to
            // max_Timer, the timer is cancelled and the ID cleared, so a new countdown can start.
            m_FreeLvUpTimerID = Timer.S.Post2Really((v) =>
            {
                freeLvTimerCount = max_Timer - v;
                if (v == 299)
                {
                    freeLvTimerCount = max_Timer;
                    Timer.S.Cancel(m_FreeLvUpTimerID);
                    m_FreeLvUpTimerID = -1;
                }

                if (OnUpdateUI != null)
                {
                    OnUpdateUI();
                }
            }, 1f, max_Timer);
        }
    }
}
