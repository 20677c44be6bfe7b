using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Callbacks after a number of seconds, in unscaled time (<see cref="Post2Really"/>) or scaled
    /// time (<see cref="Post2Scale"/>), fired <c>repeat</c> times (-1: for ever) with how many
    /// times they have fired so far (1 first). Time counts from the frame after the post.
    /// </summary>
    public class Timer : TMonoSingleton<Timer>
    {
        private class TimerItem
        {
            public int id;
            public Action<int> callback;
            public double interval;
            public int repeat;
            public bool scaled;
            public int postFrame;
            public double elapsed;
            public int fired;
        }

        private readonly List<TimerItem> m_Items = new List<TimerItem>();
        private int m_NextId;

        public int Post2Really(Action<int> callback, float seconds, int repeat = 1)
        {
            return Post(callback, seconds, repeat, false);
        }

        public int Post2Scale(Action<int> callback, float seconds, int repeat = 1)
        {
            return Post(callback, seconds, repeat, true);
        }

        /// <summary>
        /// Stops the timer; an unknown or finished id is ignored.
        /// </summary>
        public void Cancel(int id)
        {
            m_Items.RemoveAll(item => item.id == id);
        }

        private int Post(Action<int> callback, float seconds, int repeat, bool scaled)
        {
            TimerItem item = new TimerItem();
            item.id = ++m_NextId;
            item.callback = callback;
            item.interval = seconds;
            item.repeat = repeat;
            item.scaled = scaled;
            item.postFrame = Time.frameCount;
            m_Items.Add(item);
            return item.id;
        }

        private void Update()
        {
            // A copy is walked so that callbacks may post and cancel timers.
            TimerItem[] items = m_Items.ToArray();
            for (int i = 0; i < items.Length; i++)
            {
                TimerItem item = items[i];
                if (item.postFrame == Time.frameCount || !m_Items.Contains(item))
                {
                    continue;
                }
                item.elapsed += item.scaled ? Time.deltaTime : Time.unscaledDeltaTime;
                while (item.elapsed >= item.interval && m_Items.Contains(item))
                {
                    item.elapsed -= item.interval;
                    item.fired++;
                    if (item.repeat != -1 && item.fired >= item.repeat)
                    {
                        m_Items.Remove(item);
                    }
                    item.callback(item.fired);
                    if (item.interval <= 0)
                    {
                        break;
                    }
                }
            }
        }
    }
}
