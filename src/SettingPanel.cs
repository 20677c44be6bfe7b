/*
 * Settings dialog with music, sound and vibration toggles. OnUIInit wires the toggles and the
 * close button once. Each time the panel opens, OnPanelOpen copies the current state from AudioMgr
 * and PlayerPrefs into the toggles. The close button plays the hide animation, and
 * OnPanelHideComplete then closes the panel.
 */
using UnityEngine;
using DG.Tweening;
using Ixberex;
using UnityEngine.UI;

namespace SydaTia.Game
{
    //设置面板的暴露数据
    public  class SettingPanel : AbstractAnimPanel
    {
        #region Inspector
        [SerializeField]
        private Toggle m_ToggleMusci;
        [SerializeField]
        private Toggle m_ToggleSound;
        [SerializeField]
        private Toggle m_ToggleShock;
        [SerializeField]
        private Button m_BtnClose;
        #endregion
        #region Protected Function
        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnClose.onClick.AddListener(() =>
            {
                HideSelfWithAnim();
            });

           // Each toggle writes its value straight to its source, so no separate save step exists.
           this.m_ToggleMusci.onValueChanged.AddListener(ToggleMusic);
           this.m_ToggleSound.onValueChanged.AddListener(ToggleSound);
           this.m_ToggleShock.onValueChanged.AddListener(ToggleShock);
        }
        #endregion
        #region Private Function
        /// <summary>
        /// 控制音乐
        /// </summary>
        /// <param name="isOn"></param>
        private void ToggleMusic(bool isOn)
        {
            AudioMgr.S.isMusicEnable = isOn;
        }
        /// <summary>
        /// 控制音效
        /// </summary>
        /// <param name="isOn"></param>
        private void ToggleSound(bool isOn)
        {
            AudioMgr.S.isSoundEnable = isOn;
        }

        /// <summary>
        /// 控制震动
        /// </summary>
        /// <param name="isOn"></param>
        private void ToggleShock(bool isOn)
        {
            // Vibration is stored as 1 or 0 under Buzz_State; any value above zero reads back as
            // on.
            int buzzState = isOn ? 1 : 0;
            PlayerPrefs.SetInt ("Buzz_State", buzzState);
        }
        #endregion
        #region Protreted Funciton
        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            // Setting isOn to a different value fires onValueChanged, which only writes the same
            // value back to its source.
            m_ToggleMusci.isOn = AudioMgr.S.isMusicEnable;
            m_ToggleSound.isOn = AudioMgr.S.isSoundEnable;
            // A missing Buzz_State key reads as 0, so vibration shows as off until it is first
            // set.
            m_ToggleShock.isOn = PlayerPrefs.GetInt ("Buzz_State") > 0;
        }
        protected override void OnPanelHideComplete ()
        {
            // Runs after the hide animation ends, so the close button path finishes with the panel
            // actually closed.
            base.OnPanelHideComplete ();
            CloseSelfPanel ();
        }
        #endregion
    }
}
