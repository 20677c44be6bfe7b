/*
 * Shows a ball's remaining lives as a row of icons that pops in and shrinks out by scaling its own
 * transform. Show switches on the icons for the given count and tweens the scale up to one. Hide
 * either zeroes the scale at once or tweens it down.
 */
using UnityEngine;
using System.Collections.Generic;
using Ixberex;
using DG.Tweening;

namespace SydaTia.Game
{
    /// <summary>
    /// 球生命管理
    /// </summary>
    public class BallLifeHandler : WorldUIBindPos
    {
        #region Inspector
        [SerializeField]
        private List<GameObject> m_ObjLifes;
        #endregion
        #region Unity
        private void Awake()
        {
            // Starts at zero scale so nothing is visible until Show tweens it up.
            this.transform.localScale = Vector3.zero;
        }
        /// <summary>
        /// 显示
        /// </summary>
        public void Show(int count)
        {
            for (int i=0;i<m_ObjLifes.Count;i++)
            {
                // Icons below count turn on and the rest turn off. With three icons and a count of
                // 2, indices 0 and 1 show and index 2 hides. A count of zero or less hides them
                // all.
                if (i< count)
                    m_ObjLifes[i].SetActive(true);
                else
                    m_ObjLifes[i].SetActive(false);
            }
            // Grows over 0.3 seconds with OutBack, which overshoots past one before settling.
            this.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
        }
        /// <summary>
        /// 瞬间隐藏，或者收缩到消失
        /// </summary>
        /// <param name="instance"></param>
        public void Hide(bool instance=false)
        {
            // True snaps the scale to zero in the same frame; false shrinks it over 0.3 seconds
            // with InBack.
            if (instance)
            {
                this.transform.localScale = Vector3.zero;
            }
            else
            {
                this.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack);
            }
        }
        #endregion

    }

}
