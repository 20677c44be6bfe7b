// Stand-in for DOTween's DOTweenAnimation component, headless.
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// An animation set on an object. Its plainest form: while playing, the object's scale pulses
    /// to 1.1 and back, for ever.
    /// </summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        private Tween m_Tween;

        /// <summary>Starts the pulse, or resumes it where it was paused.</summary>
        public void DOPlay()
        {
            if (m_Tween == null || !m_Tween.m_Active)
            {
                m_Tween = transform.DOScale(1.1f, 0.5f).SetLoops(-1, LoopType.Yoyo);
            }
            m_Tween.m_Paused = false;
        }

        /// <summary>Holds the pulse where it is.</summary>
        public void DOPause()
        {
            if (m_Tween != null)
            {
                m_Tween.m_Paused = true;
            }
        }
    }
}
