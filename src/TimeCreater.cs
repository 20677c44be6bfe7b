/*
 * A countdown timer that calls the overridable Create each time a randomized interval elapses.
 * Tick subtracts frame time and, on reaching zero, rearms the countdown before Create runs.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class TimeCreater
    {
        private float m_BaseTime = 0f;
        private float m_CalcTimer = 0f;
        private bool isInit = false;

        public TimeCreater(float time)
        {
            // 初始化m_CalcTimer
            Init(time);
        }

        public void Init(float time)
        {
            // 初始化基础时间
            m_BaseTime = time;
            // 说明定下的时间
            Reset();
            isInit = true;
        }

        public void Tick(float dt)
        {
            // Ticks are ignored until Init has run; the constructor runs it.
            if (!isInit)
            {
                return;
            }
            // 如果计算出恒定时间里的时间大于0
            if (m_CalcTimer > 0)
            {
                // 计算时间流逝一段
                m_CalcTimer -= dt;
                // 如果计算出包含流逝时间的时间小于0
                if (m_CalcTimer <= 0)
                {
                    // 时间重置
                    Reset();
                    // 创建敌人
                    Create();
                }
            }
        }

        /// <summary>
        /// The interval is the base time ±5%: a base of 10 gives a value between 9.5 and 10.5. With
        /// a base of 0 or less, the countdown is not positive, so Tick stops counting.
        /// </summary>
        public void Reset()
        {
            // 重置计算时间为基础时间+随机数
            m_CalcTimer = m_BaseTime + RandomHelper.Range(-m_BaseTime * 0.05f, m_BaseTime * 0.05f);
        }

        /// <summary>
        /// Changes only the base; the running countdown is untouched, and the new base applies from
        /// the next Reset.
        /// </summary>
        public void ResetCreateTime(float time)
        {
            // 重置基础生成时间
            m_BaseTime = time;
        }

        public void Alloe()
        {
            // Sets the countdown to 0.1, so Create fires after the next ticks total 0.1.
            m_CalcTimer = 0.1f;
        }

        public virtual void Create()
        {

        }
    }
}
