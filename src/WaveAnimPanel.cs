/*
 * Banner announcing the next wave. On open, it picks a boss warning or a wave number and plays the
 * show animation of the WaveAnimPanel_AnimTxt sub-elements. It then hides those elements, starts
 * the level and hides the panel, which closes itself once its hide animation ends.
 */
using UnityEngine;
using DG.Tweening;
using Ixberex;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// 当前波数显示的面板
    /// </summary>
    public  class WaveAnimPanel : AbstractAnimPanel
    {
        #region Inspector
        [SerializeField]
        private Text m_TxtAnim;
        #endregion
        #region Protected Function
        protected override void OnUIInit()
        {
            base.OnUIInit();
           
        }
        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            if (SpawnMgr.S.IsBossWave())
            {
                m_TxtAnim.text = TDLanguageTable.Get("BossComing");
            }
            else
            {
                // The wave is shown one higher than the stored value, so data.wave 0 displays as
                // wave 1.
                m_TxtAnim.text = $"{TDLanguageTable.Get("Wave")} {DataClassHandler<GameData>.data.wave + 1}";
            }
            // Show and hide use the same key, WaveAnimPanel_AnimTxt, so they animate the same
            // elements.
            this.ShowSubElements("WaveAnimPanel_AnimTxt", AnimShowComplete);
        }
        /// <summary>
        /// 执行完下落动作
        /// </summary>
        private void AnimShowComplete()
        {
            this.HideSubElements("WaveAnimPanel_AnimTxt", () =>
            {
                //关闭自身
                LevelMgr.S.LevelStart();
                // The level starts before the panel's own hide animation plays, not after it.
                this.HideSelfWithAnim();
            });

        }
        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }
        #endregion
    }
}
