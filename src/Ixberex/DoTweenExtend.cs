using DG.Tweening;
using UnityEngine.UI;

namespace Ixberex
{
    /// <summary>
    /// Tweens that DOTween does not offer under these names.
    /// </summary>
    public static class DoTweenExtend
    {
        /// <summary>
        /// Scrolls <paramref name="scroll"/> to the vertical normalized position
        /// <paramref name="value"/> (1 top, 0 bottom) over <paramref name="duration"/> seconds.
        /// </summary>
        public static void DoScrollVertical(ScrollRect scroll, float value, float duration)
        {
            DOTween.To(() => scroll.verticalNormalizedPosition, x => scroll.verticalNormalizedPosition = x, value, duration);
        }
    }
}
