/*
 * Plays the tutorial hint made of a hand animation, a point and a line, all hidden on Awake. Show
 * records the hand's local position, starts its frame animation and loops it downward. Hide kills
 * that tween, puts the hand back at the position recorded by the last Show and hides all three
 * images.
 */
using UnityEngine;
using Ixberex;
using DG.Tweening;
using UnityEngine.UI;

namespace SydaTia.Game
{
    //操作指引
    public  class GuideHandler : WorldUIBindPos
    {
        #region Inspector
        [SerializeField]
        private ImageFrameAnim m_Hand;
        [SerializeField]
        private Image m_HandImg;
        [SerializeField]
        private Image m_Point;
        [SerializeField]
        private Image m_Line;
        #endregion

        #region Private Field
        /// <summary>
        /// Hand's local position taken at Show, which Hide uses to undo the looping move.
        /// </summary>
        private Vector3 m_InitPos;
        #endregion


        #region Unity
        private void Awake()
        {
            m_Hand.gameObject.SetActive(false);
            m_Point.gameObject.SetActive(false);
            m_Line.gameObject.SetActive(false);
        }
        #endregion



        public void Show()
        {
            m_Hand.gameObject.SetActive(true);
            m_InitPos = m_Hand.transform.localPosition;
            m_Hand.Play(false);
            m_Point.gameObject.SetActive(true);
            m_Line.gameObject.SetActive(true);
            // Moves the hand to local y -200 over one second and repeats forever (-1 loops) until
            // Hide kills the tween.
            m_Hand.transform.DOLocalMoveY(-200f, 1).SetLoops(-1);

        }
        public void Hide()
        {


            // The endless move must stop first, or the running tween would overwrite the reset
            // position.
            m_Hand.transform.DOKill();
            m_Hand.transform.localPosition = m_InitPos;
            m_Hand.gameObject.SetActive(false);
            m_Point.gameObject.SetActive(false);
            m_Line.gameObject.SetActive(false);



        }
        private void OnHandClick(bool rev)
        {

        }
    }
}
