/*
 * Picks a random value on a grid that starts at min and moves in steps of step toward max. The
 * number of whole steps is counted, RandomHelper.Range draws a step index from 0 and totalCount +
 * 1, and the value is min + step × index.
 */
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// 需要一种“伪随机”，使得随出来的数字按从高到低，尽量按比例接近期望值
    /// </summary>
    public class CustomRandomHelper
    {
        public static int seed;

        //https://stackoverflow.com/questions/2910442/setting-the-seed-to-give-predictable-results-to-random-numbers
        // BorlandLinear formula
        public static float Range(float min, float max , float step)
        {
            seed = 214013 * seed + 2531011;

            // The cast truncates, so a partial last step is dropped: min 0, max 1, step 0.3 gives
            // 3 steps on the grid 0, 0.3, 0.6, 0.9.
            var totalCount = (int)((max - min) / step) ;

            var stepIndex = RandomHelper.Range(0, totalCount + 1);

            return min + step * stepIndex;
        }

        public static int Range(int min, int max, int step = 1)
        {
            seed = 214013 * seed + 2531011;
            var totalCount = (max - min) / step;            
            var stepIndex = RandomHelper.Range(0, totalCount + 1);
            return min + step * stepIndex;
        }

        static CustomRandomHelper()
        {
            seed = 31;           

            seed = (int)(System.DateTime.Now.Ticks);
        }
    }
}
