/*
 * Grants speed-up time for a rewarded ad. The opener passes a callback, and the ad button requests
 * an ad. When the ad is both shown and rewarded, the panel adds speed-up time to GameData, hides
 * itself and runs the callback. The close button appears after two seconds, and the panel closes
 * itself when its hide animation ends.
 */
using System;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class SpeedUpPanel : AbstractAnimPanel
    {
        [SerializeField] private Button m_BtnAd ;
        [SerializeField] private Button m_BtnClose ;
        private Action m_CallBack;
        protected override void OnUIInit()
        {
            base.OnUIInit();
            this.m_BtnAd.onClick.AddListener(ClickSpeedUp);
            this.m_BtnClose.onClick.AddListener(HideSelfWithAnim);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            // The first argument must be the Action to call after the speed-up is granted.
            m_CallBack = args[0] as Action;
            m_BtnClose.gameObject.SetActive(false);
            this.CallWithDelay(() => { m_BtnClose.gameObject.SetActive(true); }, 2f);
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            this.CloseSelfPanel();
        }

        private void ClickSpeedUp()
        {
            if (!AdsMgr.S.GetAdInterface("Reward0").isAdReady)
            {
                FloatMessage.S.ShowMsg("No AD");
            }
            
            AdDisplayer.Builder().SetOnAdShowResultCallback(OnAdFinishedEvent).
                SetForceShow(true).SetPlacementID("MainReward")
                .Show("SpeedUpPanel");
        }
        
        private void OnAdFinishedEvent(bool isShowSuccess, bool isRewardSuccess, string rewardID)
        {
            if (isShowSuccess && isRewardSuccess)
            {
                // Time is added before hiding, and the callback runs last.
                DataClassHandler<GameData>.data.AddSpeedUpTime();
                HideSelfWithAnim();
                m_CallBack();
            }
        }
    }
}
