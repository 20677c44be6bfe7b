/*
 * Overlay for in-play world UI: a ball life display, a tutorial guide and a touch control circle.
 * OnUIInit stores the instance in the static S so gameplay code can reach it. Life and guide
 * requests are ignored unless GameplayMgr reports play. SetCtrlCircle remembers the touch point,
 * and HideCtrlCircle compares the release point against it.
 */
using UnityEngine;
using Ixberex;
using UnityEngine.UI;
using DG.Tweening;

namespace SydaTia.Game
{
    public class WorldUIPanel : AbstractPanel
    {
         

        #region Static
        /// <summary>
        /// Set in OnUIInit, so it stays null until the panel initializes.
        /// </summary>
        public  static WorldUIPanel S;
        #endregion

        #region Inspector
        [SerializeField]
        private BallLifeHandler m_HandlerLife;
        [SerializeField]
        private GuideHandler m_HandlerGuide;
        [SerializeField]
        private Image m_ImgCircle;
        [SerializeField]
        private Text m_TxtCancel;
        #endregion

        #region Private field
        /// <summary>
        /// Screen position from the latest SetCtrlCircle call, which HideCtrlCircle measures from.
        /// </summary>
        private Vector2 m_LastTouchPos;
        #endregion
        #region Unity
        protected override void OnUIInit()
        {
            S = this;
        }
        protected override void OnOpen()
        {

        }
        #endregion

        #region Public
        /// <summary>
        /// 设置球的生命值
        /// </summary>
        /// <param name="target"></param>
        /// <param name="count"></param>
        public void SetBallLife(Transform target, int count)
        {
            if (!GameplayMgr.S.isPlaying)
            {
                return;
            }
            // The life display takes the target's world position as its follow point, then pops in
            // with count icons.
            m_HandlerLife.followPosition = target.position;
            m_HandlerLife.Show(count);
        }
        /// <summary>
        /// 隐藏球下面的生命值，释放随球的操作资源
        /// </summary>
        public void HideBallLife(bool ins)
        {
            this.m_HandlerLife.Hide(ins);
        }
        /// <summary>
        /// 设置操作指引
        /// </summary>
        /// <param name="target"></param>
        public void SetGuide(Transform target = null)
        {
            if (!GameplayMgr.S.isPlaying)
            {
                return;
            }
            if (target != null)
            {
                m_HandlerGuide.followPosition = target.position;
            }
            else
            {
                // Without a target, the guide is placed at a fixed local position.
                m_HandlerGuide.transform.localPosition = new Vector3(46, -197, 0);
            }

            m_HandlerGuide.Show();
        }
        /// <summary>
        /// 隐藏操作指引
        /// </summary>
        public void HideGuide()
        {
            m_HandlerGuide.Hide();
        }
        /// <summary>
        /// 设置控制球的圆头的显示
        /// </summary>
        /// <param name="pos"></param>
        public void SetCtrlCircle(Vector2 pos)
        {
            // The raw screen position is stored before conversion, so the later distance check
            // works in screen coordinates. The conversion then places the circle under the touch
            // using the gameplay and UI cameras.
            m_LastTouchPos = pos;
            //转换输入的坐标
            GameExtensions.ScreenPosition2UIPosition(GameCamMgr.S.gameplayCamera,
                UIMgr.S.uiRoot.uiCamera, pos, m_ImgCircle.transform);
            m_ImgCircle.DOFade(1, 0.2f);
            m_TxtCancel.DOFade(1, 0.2f);
        }
        /// <summary>
        /// 关闭触摸的控制台图
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public bool HideCtrlCircle(Vector2 pos)
        {
            
            m_ImgCircle.DOFade(0, 0.2f);
            m_TxtCancel.DOFade(0, 0.2f);
            var dis=Vector3.Distance(m_LastTouchPos, pos);
            // Returns true when the release point is more than 57 units from the touch start. A
            // press at (0,0) released at (40,40) is about 56.6 away, so it returns false.
            return dis > 57;
        }
        #endregion



    }
}
